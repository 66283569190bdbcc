namespace Plugin
{
    public static class Consts
    {
        /// <summary>
        /// Licensing attribute value on EntryPoint; the license server expects it after the "VEN-"
        /// prefix.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318; // Ид плагина на лицензионном сервере, после "VEN-"

        public const string SentryDsn = "https://<public-key>@sentry.example/15";

        public const string ElkUrl = "https://crm4rest.elk.example"; // Ссылка на ELK сервер

        /// <summary>
        /// Also sent to Sentry as the release and logged on every start.
        /// </summary>
        public const string ReleaseVersion = "10.12.41"; // Версия билда
        /// <summary>
        /// Becomes the Sentry environment.
        /// </summary>
        public const string ReleaseType = "dev"; // prod | dev | ...
        public const string ProjectName = "iiko-sailplay"; // alice | rocket | wt | iiko-sailplay | ...

        public const string SourceName = "plugin"; // work | web | plugin

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
