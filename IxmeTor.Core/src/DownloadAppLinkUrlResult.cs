/*
 * Web service reply that adds the download link for the app.
 */
namespace IxmeTor.Core
{
    public class DownloadAppLinkUrlResult : WebServiceResult
    {
        public string DownloadUrl { get; set; }
    }
}
