/*
 * Compile-time constants: the license module id for the plugin attribute, and the project name,
 * source, version and release type attached to every log event.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 0021016318;

        public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/1";

        public const string ElkUrl = "https://crm4rest.elk.example";

        public const string ReleaseVersion = "10.11.12";

        public const string ReleaseType = "dev";

        public const string ProjectName = "iiko-sailplay";

        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
