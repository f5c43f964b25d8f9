namespace Plugin
{
	public static class Consts
	{
		/// <summary>
		/// Идентификатор лицензии плагина для iiko Front (Resto.Front.Api.PluginContext.Assembly).
		/// </summary>
		public const int PluginLicenseModuleId = 21016318;

		/// <summary>
		/// Sentry project key; events go only where this DSN points.
		/// </summary>
		public const string SentryDsn = @"https://YOUR_SENTRY_KEY@sentry.example/15";

		public const string ElkUrl = "https://elk.example";

		/// <summary>
		/// Also sent as the Sentry release and a tag on every event.
		/// </summary>
		public const string ReleaseVersion = "10.10.4.1";
		//dev; test; prod
		public const string ReleaseType = "dev";
		/// <summary>
		/// Tagged on every log event, so changing it splits filtering in Sentry.
		/// </summary>
		public const string ProjectName = "iiko-sailplay";
		public const string SourceName = "plugin";

		public const string PluginName = "Plugin.SailPlayPlugin";
	}
}
