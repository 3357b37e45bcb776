// Small working replacement of the village web API: the state it keeps in memory over villagedata.json
// (devices, sessions, read marks, signups, posted news) and the work behind each call. A restart starts
// from the data file again. The caller runs one call at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace VillageApi
{
    public class Device
    {
        public string Id { get; set; }
        public string UId { get; set; }
        public string Token { get; set; }
        public string OS { get; set; }
        public string VillageId { get; set; }
        public HashSet<string> ReadNotificationIds { get; } = new HashSet<string>();
    }

    public class Signup
    {
        public string Id { get; set; }
        public string EventId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// JSON body of SubmitCreateNewsFromMobileCommand; NewsImage is the picture in base64.
    /// </summary>
    public record NewsPost(string Headline, string VideoUrl, string Detail, string Author, string NewsImage);

    public record SignupPost(string ParticipantName, string ParticipantEmail, string ParticipantPhoneNumber,
        int NumberOfPeopleToSignup, string EventId, string Language);

    public record PointsQuery(string Language, List<string> ExcludePoiCategoryIds);

    public class VillageStore
    {
        private readonly VillageData data;
        private readonly string folder;
        private readonly List<Device> devices = new List<Device>();
        private readonly Dictionary<string, Device> sessions = new Dictionary<string, Device>();
        private readonly List<Signup> signups = new List<Signup>();

        public VillageStore(string dataPath)
        {
            folder = Path.GetDirectoryName(Path.GetFullPath(dataPath));
            data = JsonSerializer.Deserialize<VillageData>(File.ReadAllText(dataPath));
        }

        public Device FindSession(string session)
        {
            return session != null && sessions.TryGetValue(session, out var device) ? device : null;
        }

        /// <summary>
        /// Finds or makes the device by its DeviceUId and opens a new session for it (null when refused).
        /// </summary>
        public object Login(string deviceUId, string deviceToken, string deviceOS, out string session)
        {
            session = null;
            if (string.IsNullOrWhiteSpace(deviceUId))
            {
                return Refused(Error("DeviceUId", "Required", "DeviceUId", null));
            }
            var device = devices.FirstOrDefault(d => d.UId == deviceUId);
            if (device == null)
            {
                device = new Device { Id = Guid.NewGuid().ToString(), UId = deviceUId };
                devices.Add(device);
            }
            device.Token = deviceToken;
            device.OS = deviceOS;
            session = Guid.NewGuid().ToString("N");
            sessions[session] = device;
            return new { Success = true, DeviceId = device.Id, DeviceToken = device.Token, DeviceOS = device.OS, Village = VillageResult(device.VillageId) };
        }

        /// <summary>
        /// Sets the session device's village (none for an empty id) and answers it.
        /// </summary>
        public object UpdateUser(Device device, string deviceUId, string deviceToken, string deviceOS, string villageId)
        {
            if (deviceUId != device.UId)
            {
                return Refused(Error("DeviceUId", "Invalid", "DeviceUId", null));
            }
            if (!string.IsNullOrEmpty(villageId) && FindVillage(villageId) == null)
            {
                return Refused(Error("VillageId", "UnknownVillage", null, null));
            }
            device.Token = deviceToken;
            device.OS = deviceOS;
            device.VillageId = string.IsNullOrEmpty(villageId) ? null : FindVillage(villageId).Id;
            return new { Success = true, Village = VillageResult(device.VillageId) };
        }

        public IEnumerable<object> Villages()
        {
            return data.Villages.Select(v => new { v.Id, v.Name, v.Latitude, v.Longitude, v.Landsbylift, v.DefaultMapZoomInKilometres }).ToList();
        }

        public IEnumerable<object> NearbyVillages(Device device, string currentVillageId)
        {
            var village = FindVillage(currentVillageId) ?? FindVillage(device.VillageId);
            var nearby = village == null ? new List<VillageItem>() : village.NearbyVillageIds.Select(FindVillage).ToList();
            return nearby.Select(v => new { Id = Guid.Parse(v.Id), IsInclude = true, v.Name, CurrentVillageId = Guid.Parse(village.Id) }).ToList();
        }

        /// <summary>
        /// News of the session's village, and of the asked nearby villages, newest first.
        /// </summary>
        public IEnumerable<object> News(Device device, int offset, int limit, bool includeNearby, string nearbyVillagesId, string baseUrl)
        {
            var villageIds = VillageIds(device, includeNearby, nearbyVillagesId);
            return data.News.Where(n => villageIds.Contains(n.VillageId)).OrderByDescending(n => n.CreatedDate)
                .Skip(offset).Take(limit).Select(n => NewsResult(n, baseUrl)).ToList();
        }

        public object NewsDetail(string newsId, string baseUrl)
        {
            var news = data.News.FirstOrDefault(n => Same(n.Id, newsId));
            return news == null ? new { Id = Guid.Empty } : NewsResult(news, baseUrl);
        }

        public byte[] NewsImage(string newsId)
        {
            return data.News.FirstOrDefault(n => Same(n.Id, newsId))?.Image;
        }

        /// <summary>
        /// Checks a news item as News.IsValid does (and its video link and picture) and stores it for the
        /// session's village.
        /// </summary>
        public object PostNews(Device device, NewsPost post)
        {
            var errors = new List<object>();
            CheckText(errors, "Headline", post.Headline, 100, null);
            CheckText(errors, "Author", post.Author, 50, null);
            CheckText(errors, "Detail", post.Detail, 4000, null);
            if (!string.IsNullOrWhiteSpace(post.VideoUrl) && VideoType(post.VideoUrl) == null)
            {
                errors.Add(Error("VideoUrl", "Video", null, null));
            }
            byte[] image = null;
            if (!string.IsNullOrEmpty(post.NewsImage) && !TryBase64(post.NewsImage, out image))
            {
                errors.Add(Error("NewsImage", "Invalid", "NewsImage", null));
            }
            if (device.VillageId == null)
            {
                errors.Add(Error("VillageId", "NoVillage", null, null));
            }
            if (errors.Count > 0)
            {
                return Refused(errors.ToArray());
            }
            data.News.Add(new NewsItem
            {
                Id = Guid.NewGuid().ToString(), VillageId = device.VillageId, Headline = post.Headline.Trim(), Detail = post.Detail.Trim(),
                Author = post.Author.Trim(), VideoUrl = post.VideoUrl, Image = image, CreatedDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            });
            return new { Success = true };
        }

        public object CheckVideo(string url)
        {
            return VideoType(url) != null ? new { Success = true } : Refused(Error("url", "Video", null, null));
        }

        /// <summary>
        /// The weather of the village nearest the given place.
        /// </summary>
        public object Weather(float latitude, float longitude, string language)
        {
            var village = data.Villages.OrderBy(v => Math.Pow(v.Latitude - latitude, 2) + Math.Pow(v.Longitude - longitude, 2)).First();
            return new { WeatherDescription = village.Weather.Description.In(language), Temperture = village.Weather.Temperature };
        }

        public object Banner(string language, string baseUrl)
        {
            return new { LinkToBanner = data.Banner.Link.In(language), ImageUrl = baseUrl + "/Images/" + data.Banner.Image };
        }

        /// <summary>
        /// The bytes of a picture named by the data file, read from beside it; null for any other name.
        /// </summary>
        public byte[] Image(string name)
        {
            return name == data.Banner.Image ? File.ReadAllBytes(Path.Combine(folder, name)) : null;
        }

        public IEnumerable<object> Notifications(Device device, int offset, int limit)
        {
            return VillageNotifications(device).OrderByDescending(n => n.CreatedDate).Skip(offset).Take(limit)
                .Select(n => NotificationResult(device, n)).ToList();
        }

        /// <summary>
        /// The notification by the device's own history id, which is then marked read for the device.
        /// </summary>
        public object NotificationDetail(Device device, string notificationHistoryId)
        {
            var notification = VillageNotifications(device).FirstOrDefault(n => Same(HistoryId(device, n), notificationHistoryId));
            if (notification == null)
            {
                return new { NotificationHistoryId = Guid.Empty };
            }
            device.ReadNotificationIds.Add(notification.Id);
            return NotificationResult(device, notification);
        }

        public object UnreadNotifications(Device device)
        {
            return new { Success = true, TotalUnreadNotifications = VillageNotifications(device).Count(n => !device.ReadNotificationIds.Contains(n.Id)) };
        }

        public IEnumerable<object> Categories(string language)
        {
            return data.Categories.Select(c => new { c.Id, Name = c.Name.In(language), c.Color }).ToList();
        }

        /// <summary>
        /// Points of the session's village, leaving out the given categories.
        /// </summary>
        public IEnumerable<object> Points(Device device, PointsQuery query)
        {
            var excluded = query.ExcludePoiCategoryIds ?? new List<string>();
            return data.Points.Where(p => Same(p.VillageId, device.VillageId) && !excluded.Any(id => Same(id, p.CategoryId)))
                .Select(p => new
                {
                    p.Id, p.Address, p.Latitude, p.Longitude, VillageName = FindVillage(p.VillageId).Name, PointOfInterestName = p.Name.In(query.Language),
                    POICategoryColor = data.Categories.First(c => c.Id == p.CategoryId).Color
                }).ToList();
        }

        public object PointDetail(string pointOfInterestId, string language)
        {
            var p = data.Points.FirstOrDefault(x => Same(x.Id, pointOfInterestId));
            if (p == null)
            {
                return new { PointOfInterestId = Guid.Empty };
            }
            return new
            {
                PointOfInterestId = p.Id, VillageName = FindVillage(p.VillageId).Name, Name = p.Name.In(language), ImageUrl = (string)null,
                Detail = p.Detail.In(language), p.Address, p.Latitude, p.Longitude, p.PhoneNumber, p.Email, p.Website
            };
        }

        /// <summary>
        /// Events of the session's village, and of the asked nearby villages, latest start first.
        /// </summary>
        public IEnumerable<object> Events(Device device, string language, int offset, int limit, bool includeNearby, string nearbyVillagesId)
        {
            var villageIds = VillageIds(device, includeNearby, nearbyVillagesId);
            return data.Events.Where(e => villageIds.Contains(e.VillageId)).OrderByDescending(e => e.StartDate)
                .Skip(offset).Take(limit).Select(e => EventResult(e, language)).ToList();
        }

        public object EventDetail(string eventId, string language)
        {
            var e = data.Events.FirstOrDefault(x => Same(x.Id, eventId));
            return e == null ? new { Id = Guid.Empty } : EventResult(e, language);
        }

        /// <summary>
        /// Checks a signup (fields, known event taking signups, 1 to the seats left) and stores it; a paid
        /// event answers the address of its payment page on this server.
        /// </summary>
        public object Signup(SignupPost post, string baseUrl)
        {
            var language = post.Language;
            var errors = new List<object>();
            var e = data.Events.FirstOrDefault(x => Same(x.Id, post.EventId) && x.IsAllowSignup);
            if (e == null)
            {
                errors.Add(Error("EventId", "UnknownEvent", null, language));
            }
            CheckText(errors, "ParticipantName", post.ParticipantName, 50, language);
            if (CheckText(errors, "ParticipantEmail", post.ParticipantEmail, 50, language) && !Regex.IsMatch(post.ParticipantEmail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                errors.Add(Error("ParticipantEmail", "Invalid", "ParticipantEmail", language));
            }
            if (CheckText(errors, "ParticipantPhoneNumber", post.ParticipantPhoneNumber, 15, language) && !Regex.IsMatch(post.ParticipantPhoneNumber, @"^\+?[0-9][0-9 \-]*[0-9]$"))
            {
                errors.Add(Error("ParticipantPhoneNumber", "Invalid", "ParticipantPhoneNumber", language));
            }
            var seatsLeft = e == null ? 0 : e.Seats - signups.Where(s => s.EventId == e.Id).Sum(s => s.Count);
            if (post.NumberOfPeopleToSignup < 1)
            {
                errors.Add(Error("NumberOfPeopleToSignup", "Invalid", "NumberOfPeopleToSignup", language));
            }
            else if (e != null && post.NumberOfPeopleToSignup > seatsLeft)
            {
                errors.Add(Error("NumberOfPeopleToSignup", "Seats", seatsLeft.ToString(), language));
            }
            if (errors.Count > 0)
            {
                return Refused(errors.ToArray());
            }
            var signup = new Signup
            {
                Id = Guid.NewGuid().ToString(), EventId = e.Id, Name = post.ParticipantName.Trim(), Email = post.ParticipantEmail.Trim(),
                Phone = post.ParticipantPhoneNumber.Trim(), Count = post.NumberOfPeopleToSignup
            };
            signups.Add(signup);
            return new { Success = true, SignupEventId = signup.Id, PaymentUrl = e.SignupPrice == null ? null : baseUrl + "/Payment/" + signup.Id };
        }

        public object Terms(string language)
        {
            return new { Success = true, TermAndCondition = data.Terms.In(language) };
        }

        public object DownloadUrl()
        {
            return new { Success = true, data.DownloadUrl };
        }

        /// <summary>
        /// The link service's answer for a shared link, or null when the link is unknown.
        /// </summary>
        public object Link(string url)
        {
            var link = data.Links.FirstOrDefault(l => Same(l.Url, url));
            return link == null ? null : new
            {
                data = new { news_id = link.NewsId, event_id = link.EventId, language = link.Language, url = link.Url, shared_village_id = link.SharedVillageId }
            };
        }

        private static bool Same(string a, string b)
        {
            return a != null && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private VillageItem FindVillage(string id)
        {
            return data.Villages.FirstOrDefault(v => Same(v.Id, id));
        }

        private object VillageResult(string villageId)
        {
            var v = FindVillage(villageId);
            return v == null ? null : new
            {
                Success = true, v.Id, v.Name, Latitude = v.Latitude.ToString(CultureInfo.InvariantCulture),
                Longitude = v.Longitude.ToString(CultureInfo.InvariantCulture), v.Landsbylift, v.DefaultMapZoomInKilometres
            };
        }

        /// <summary>
        /// The session's village, plus those of the comma separated ids that are its nearby villages.
        /// </summary>
        private HashSet<string> VillageIds(Device device, bool includeNearby, string nearbyVillagesId)
        {
            var ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var village = FindVillage(device.VillageId);
            if (village != null)
            {
                ids.Add(village.Id);
                var asked = includeNearby ? (nearbyVillagesId ?? string.Empty).Split(',') : new string[0];
                ids.UnionWith(village.NearbyVillageIds.Where(id => asked.Any(a => Same(a, id))));
            }
            return ids;
        }

        private object NewsResult(NewsItem n, string baseUrl)
        {
            return new
            {
                n.Id, VillageName = FindVillage(n.VillageId).Name, n.Headline, n.Detail, n.Author, n.CreatedDate, VideoType = VideoType(n.VideoUrl),
                n.IsOfficialNews, n.MunicipalityName, DefaultLinkToApp = data.Links.FirstOrDefault(l => Same(l.NewsId, n.Id))?.Url ?? data.DownloadUrl,
                n.VideoUrl, ImageUrl = n.Image == null ? null : baseUrl + "/NewsImage/" + n.Id
            };
        }

        private object EventResult(EventItem e, string language)
        {
            return new
            {
                e.Id, Name = e.Name.In(language), e.MunicipalityName, VillageName = FindVillage(e.VillageId).Name, e.IsOfficialEvent, e.StartDate, e.EndDate,
                Description = e.Description.In(language), e.Address, e.IsAllowSignup, IsFreeSignup = e.SignupPrice == null, e.SignupPrice
            };
        }

        private IEnumerable<NotificationItem> VillageNotifications(Device device)
        {
            return data.Notifications.Where(n => Same(n.VillageId, device.VillageId));
        }

        /// <summary>
        /// A notification sent to one device has its own history id, made from both ids.
        /// </summary>
        private static string HistoryId(Device device, NotificationItem notification)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(device.Id + "/" + notification.Id))).ToString();
        }

        private object NotificationResult(Device device, NotificationItem n)
        {
            return new
            {
                NotificationHistoryId = HistoryId(device, n), NotificationId = n.Id, n.NewsId, n.AlertMessage,
                IsRead = device.ReadNotificationIds.Contains(n.Id), n.CreatedDate
            };
        }

        /// <summary>
        /// The video type named in the data file whose hosts hold the link's host; null for any other link.
        /// </summary>
        private string VideoType(string url)
        {
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out var uri) || uri.AbsolutePath.Length < 2)
            {
                return null;
            }
            return data.VideoHosts.FirstOrDefault(h => h.Value.Contains(uri.Host.ToLowerInvariant())).Key;
        }

        private static bool TryBase64(string text, out byte[] bytes)
        {
            bytes = new byte[text.Length];
            var ok = Convert.TryFromBase64String(text, bytes, out var length);
            bytes = bytes.Take(length).ToArray();
            return ok;
        }

        /// <summary>
        /// Adds an error when the text is blank or longer than max; true when it passed.
        /// </summary>
        private bool CheckText(List<object> errors, string propertyName, string text, int max, string language)
        {
            var key = string.IsNullOrWhiteSpace(text) ? "Required" : text.Length > max ? "TooLong" : null;
            if (key != null)
            {
                errors.Add(Error(propertyName, key, propertyName, language));
            }
            return key == null;
        }

        private object Error(string propertyName, string messageKey, string argument, string language)
        {
            return new { PropertyName = propertyName, ErrorMessage = string.Format(data.Messages[messageKey].In(language), argument) };
        }

        private static object Refused(params object[] errors)
        {
            return new { Success = false, Errors = errors };
        }
    }
}
