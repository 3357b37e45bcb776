// Small working replacement of the village web API: the shape of villagedata.json, the data file it starts from.
using System.Collections.Generic;

namespace VillageApi
{
    /// <summary>
    /// Texts by two-letter language code ("en", "da", "de"); English is the fallback.
    /// </summary>
    public class Texts : Dictionary<string, string>
    {
        public string In(string language)
        {
            return TryGetValue(language ?? "en", out var text) || TryGetValue("en", out text) ? text : null;
        }
    }

    public class VillageData
    {
        public List<VillageItem> Villages { get; set; }
        public List<CategoryItem> Categories { get; set; }
        public List<PointItem> Points { get; set; }
        public List<NewsItem> News { get; set; }
        public List<EventItem> Events { get; set; }
        public List<NotificationItem> Notifications { get; set; }
        public List<LinkItem> Links { get; set; }
        public BannerItem Banner { get; set; }
        public Texts Terms { get; set; }
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Accepted video hosts by video type name ("YouTube", "Vimeo").
        /// </summary>
        public Dictionary<string, List<string>> VideoHosts { get; set; }

        /// <summary>
        /// Error texts by key; "{0}" takes the field name or the number of seats left.
        /// </summary>
        public Dictionary<string, Texts> Messages { get; set; }
    }

    public class VillageItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public string Landsbylift { get; set; }
        public int DefaultMapZoomInKilometres { get; set; }
        public List<string> NearbyVillageIds { get; set; }
        public WeatherItem Weather { get; set; }
    }

    public class WeatherItem
    {
        public float Temperature { get; set; }
        public Texts Description { get; set; }
    }

    public class CategoryItem
    {
        public string Id { get; set; }
        public Texts Name { get; set; }
        public ColorItem Color { get; set; }
    }

    public class ColorItem
    {
        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }
    }

    public class PointItem
    {
        public string Id { get; set; }
        public string VillageId { get; set; }
        public string CategoryId { get; set; }
        public Texts Name { get; set; }
        public Texts Detail { get; set; }
        public string Address { get; set; }
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
    }

    public class NewsItem
    {
        public string Id { get; set; }
        public string VillageId { get; set; }
        public string Headline { get; set; }
        public string Detail { get; set; }
        public string Author { get; set; }
        public long CreatedDate { get; set; }
        public bool IsOfficialNews { get; set; }
        public string MunicipalityName { get; set; }
        public string VideoUrl { get; set; }

        /// <summary>
        /// The picture posted with the news, if any; not in the data file.
        /// </summary>
        public byte[] Image { get; set; }
    }

    public class EventItem
    {
        public string Id { get; set; }
        public string VillageId { get; set; }
        public Texts Name { get; set; }
        public Texts Description { get; set; }
        public string Address { get; set; }
        public long StartDate { get; set; }
        public long EndDate { get; set; }
        public bool IsOfficialEvent { get; set; }
        public string MunicipalityName { get; set; }
        public bool IsAllowSignup { get; set; }

        /// <summary>
        /// Price for one person; null for a free event.
        /// </summary>
        public decimal? SignupPrice { get; set; }
        public int Seats { get; set; }
    }

    public class NotificationItem
    {
        public string Id { get; set; }
        public string VillageId { get; set; }
        public string NewsId { get; set; }

        /// <summary>
        /// "Title\nDetail", as a push alert carries it.
        /// </summary>
        public string AlertMessage { get; set; }
        public long CreatedDate { get; set; }
    }

    public class LinkItem
    {
        public string Url { get; set; }
        public string NewsId { get; set; }
        public string EventId { get; set; }
        public string Language { get; set; }
        public string SharedVillageId { get; set; }
    }

    public class BannerItem
    {
        /// <summary>
        /// File name of the picture, shipped beside the data file.
        /// </summary>
        public string Image { get; set; }
        public Texts Link { get; set; }
    }
}
