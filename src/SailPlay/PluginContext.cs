/*
 * Copies the host's operation service into a static property, which stays null until Initialize
 * runs.
 */
using Resto.Front.Api;

namespace Plugin.SailPlay
{
	public static class PluginContext
	{
		public static OperationService Operations { get; private set; }

		public static void Initialize()
		{
			Operations = Resto.Front.Api.PluginContext.Operations;
		}
	}
}
