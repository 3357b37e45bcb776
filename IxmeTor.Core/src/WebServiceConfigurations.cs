/*
 * Holds the fixed base addresses for the app API, the weather API and the link service, which the
 * environment can override.
 */
namespace IxmeTor.Core
{
    public static class WebServiceConfigurations
    {
        /// <summary>
        /// Base address for all app API calls.
        /// </summary>
        public const string ApiDomainUrl = "https://api.app.example";
        public const string WeatherApiDomainUrl = "http://api.openweathermap.org";

        /// <summary>
        /// Read once, when the class is first used; if IXMETOR_LINK_API_URL is unset, the fixed
        /// default address is used.
        /// </summary>
        public static readonly string BranchIOWebApiDomainUrl = System.Environment.GetEnvironmentVariable("IXMETOR_LINK_API_URL") ?? "https://api.branch.io/v1/url";

        public const string BranchIOWebApiGetLinkInfoUrl = "https://api.branch.io/v1/profile?";
    }
}
