/*
 * Holds configuration key names, builds environment-specific keys from them and reads the values
 * from custom sections of the application configuration file. Program sets AppEnviroment at
 * startup. Each Get method appends it, and optionally Raw, to a base key before the lookup, so one
 * file can hold settings for several environments.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace RoseExporter
{
    class Settings
    {
        public const string ClientId = "clientId";
        public const string ClientSecret = "clientSecret";
        public const string Scope = "scope";
        public const string AuthEndpoint = "authEndpoint";
        public const string Endpoint = "endpoint";
        public const string UserIdTokenParam = "sub"; //Utilizador 

        public const string AppsInstanceGroup = "instanceGroup";
        public const string ConnectionString = "RepositoryData";

        public const string Raw = "Raw";

        private static string _appEnvironment = string.Empty;

        /// <summary>
        /// Each access reads the section again through ConfigurationManager. A missing section
        /// yields null, and a missing key yields null from the indexer.
        /// </summary>
        public static NameValueCollection AppsSettings { get => (NameValueCollection)ConfigurationManager.GetSection("appsSettings"); }
        public static NameValueCollection IdentitySettings { get => (NameValueCollection)ConfigurationManager.GetSection("identitySettings"); }
        public static NameValueCollection RoseSettings { get => (NameValueCollection)ConfigurationManager.GetSection("roseSettings"); }
        public static NameValueCollection RoseExporterProxy { get => (NameValueCollection)ConfigurationManager.GetSection("roseExporterProxy"); }


        public static string AppEnviroment { get => _appEnvironment; set => _appEnvironment = value; }
 


        /// <summary>
        /// Concatenates the base key, the environment suffix when one is set, then Raw when asked.
        /// Example: Endpoint with environment ST and isRaw true gives endpointSTRaw. With an empty
        /// environment and isRaw false, the key comes back unchanged.
        /// </summary>
        public static string GetEnviromentSetting(string setting, bool isRaw = false)
        {
            string result = setting;
            if (!string.IsNullOrEmpty(AppEnviroment))
            {
                result += AppEnviroment;
            }

            if (isRaw)
            {
                result += Raw;
            }
            
            return result;
        }

        public static string GetIdentityEndpoint()
        {
            return IdentitySettings[Settings.GetEnviromentSetting(Settings.Endpoint)];
        }

        public static string GetRoseEndpoint(bool isRaw = false)
        {
            return RoseSettings[Settings.GetEnviromentSetting(Settings.Endpoint, isRaw)];
        }

        public static string GetRoseClientId()
        {
            return RoseSettings[Settings.GetEnviromentSetting(Settings.ClientId)];
        }

        public static string GetRoseExporterProxyEndpoint()
        {
            return RoseExporterProxy[Settings.GetEnviromentSetting(Settings.Endpoint)];
        }

    }
}
