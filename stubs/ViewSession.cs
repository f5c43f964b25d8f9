// Stand-in for the Awesome.Iiko.ViewSession library (the view session of the till's screen), which no registry
// serves: it only lets the plug-in start and stop.
namespace Awesome.Iiko.ViewSession
{
	public static class ViewSession
	{
		public static void Initialize()
		{
		}

		public static void Shutdown()
		{
		}
	}
}
