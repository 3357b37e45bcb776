/*
 * Reply shape of a deep link lookup, with the link's data nested under data: news or event id,
 * language, url and shared village id.
 */
namespace IxmeTor.Core.WebServices.VillageApi.ServiceResults
{
    public class DeepLinkResult
    {
        public string channel { get; set; }
        public DataDeepLink data { get; set; }
        public string feature { get; set; }
    }

    public class DataDeepLink
    {
        public string news_id { get; set; }
        public string event_id { get; set; }
        public string language { get; set; }
        public string url { get; set; }
        public string shared_village_id { get; set; }
    }
}
