// Small working replacement of the village web API (the paths RestService calls) and of the link service's
// lookup (/v1/url): an ASP.NET Core app on 127.0.0.1 that works from villagedata.json beside it.
// Run: dotnet run --project stubs/VillageApi -- --urls http://127.0.0.1:5080
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VillageApi
{
    public static class Program
    {
        public const string SessionCookie = "VillageSession";

        public static void Main(string[] args)
        {
            Build(args, Path.Combine(AppContext.BaseDirectory, "villagedata.json")).Run();
        }

        /// <summary>
        /// Builds the app on 127.0.0.1 at the port of --urls (5080 without it; 0 takes a free port, which
        /// the app's Urls show once it is started) over the given data file.
        /// </summary>
        public static WebApplication Build(string[] args, string dataPath)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var port = (builder.Configuration["urls"] ?? "http://127.0.0.1:5080").Split(';')[0].TrimEnd('/').Split(':').Last();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var store = new VillageStore(dataPath);
            var gate = new SemaphoreSlim(1);

            // Every call runs alone; those of the api group need the session cookie of a login.
            var all = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    return await next(context);
                }
                finally
                {
                    gate.Release();
                }
            });
            var api = all.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                var device = store.FindSession(context.HttpContext.Request.Cookies[SessionCookie]);
                if (device == null)
                {
                    return Results.Unauthorized();
                }
                context.HttpContext.Items[nameof(Device)] = device;
                return await next(context);
            });

            all.MapPost("/IxmeTor/Authenticate", async (HttpContext c) =>
            {
                var form = await c.Request.ReadFormAsync();
                var result = store.Login(form["DeviceUId"], form["DeviceToken"], form["DeviceOS"], out var session);
                if (session != null)
                {
                    c.Response.Cookies.Append(SessionCookie, session, new CookieOptions { HttpOnly = true, Path = "/" });
                }
                return result;
            });
            // Any non-empty branch_key is accepted and the link is looked up by url alone, while
            // Branch's own service checks that the key belongs to an app.
            all.MapGet("/v1/url", (string url, string branch_key) =>
                string.IsNullOrEmpty(branch_key) ? Results.BadRequest(new { error = new { message = "branch_key is required" } })
                : store.Link(url) is object link ? Results.Json(link) : Results.NotFound(new { error = new { message = "link not found" } }));
            all.MapGet("/NewsImage/{newsId}", (string newsId) =>
                store.NewsImage(newsId) is byte[] bytes ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound());

            api.MapPost("/VillageCommand/SubmitUpdateDeviceUserCommand", async (HttpContext c) =>
            {
                var form = await c.Request.ReadFormAsync();
                return store.UpdateUser(Session(c), form["DeviceUId"], form["DeviceToken"], form["DeviceOS"], form["VillageId"]);
            });
            api.MapPost("/VillageCommand/SubmitCreateNewsFromMobileCommand", (HttpContext c, NewsPost post) => store.PostNews(Session(c), post));
            api.MapPost("/VillageCommand/SubmitCreateSignupEventWithGroupNameAndDescriptionInfoCommand", (HttpContext c, SignupPost post) =>
                store.Signup(post, BaseUrl(c)));

            api.MapGet("/VillageQuery/ProcessAllVillagesQuery", () => store.Villages());
            api.MapGet("/VillageQuery/ProcessAllNearbyVillagesQuery", (HttpContext c, string currentVillageId) =>
                store.NearbyVillages(Session(c), currentVillageId));
            api.MapGet("/VillageQuery/ProcessAllNewsQuery", (HttpContext c, int offset, int limit) =>
                store.News(Session(c), offset, limit, false, null, BaseUrl(c)));
            api.MapGet("/VillageQuery/ProcessAllNewsIncludeClusterQuery", (HttpContext c, int offset, int limit, bool? isIncludeNearbyVillage, string nearbyVillagesId) =>
                store.News(Session(c), offset, limit, isIncludeNearbyVillage == true, nearbyVillagesId, BaseUrl(c)));
            api.MapGet("/VillageQuery/ProcessNewsDetailQuery", (HttpContext c, string newsId) => store.NewsDetail(newsId, BaseUrl(c)));
            api.MapGet("/VillageQuery/ProcessCheckVideo", (string url) => store.CheckVideo(url));
            api.MapGet("/VillageQuery/ProcessWeather", (float latitude, float longitude, string language) => store.Weather(latitude, longitude, language));
            api.MapGet("/VillageQuery/ProcessBannerQuery", (HttpContext c, string language) => store.Banner(language, BaseUrl(c)));
            api.MapGet("/Images/{name}", (string name) => store.Image(name) is byte[] bytes ? Results.Bytes(bytes, "image/png") : Results.NotFound());
            api.MapGet("/VillageQuery/ProcessAllNotificationsQuery", (HttpContext c, int offset, int limit) => store.Notifications(Session(c), offset, limit));
            api.MapGet("/VillageQuery/ProcessNotificationDetailByNotificationHistoryIdQuery", (HttpContext c, string notificationHistoryId) =>
                store.NotificationDetail(Session(c), notificationHistoryId));
            api.MapGet("/VillageQuery/GetTotalUnreadNotifications", (HttpContext c) => store.UnreadNotifications(Session(c)));
            api.MapPost("/VillageQuery/ProcessAllPointOfInterestsQuery", (HttpContext c, PointsQuery query) => store.Points(Session(c), query));
            api.MapGet("/VillageQuery/ProcessPointOfInterestDetailQuery", (string pointOfInterestId, string language) =>
                store.PointDetail(pointOfInterestId, language));
            api.MapGet("/VillageQuery/ProcessAllPointOfInterestCategoriesQuery", (string language) => store.Categories(language));
            api.MapGet("/VillageQuery/ProcessAllEventsQuery", (HttpContext c, string language, int offset, int limit) =>
                store.Events(Session(c), language, offset, limit, false, null));
            api.MapGet("/VillageQuery/ProcessAllEventsIncludeClusterQuery", (HttpContext c, string language, int offset, int limit, bool? isIncludeNearbyVillage, string nearbyVillagesId) =>
                store.Events(Session(c), language, offset, limit, isIncludeNearbyVillage == true, nearbyVillagesId));
            api.MapGet("/VillageQuery/ProcessEventDetailQuery", (string eventId, string language) => store.EventDetail(eventId, language));
            api.MapGet("/VillageQuery/GetSignupPaymentTermAndCondition", (string language) => store.Terms(language));
            api.MapGet("/VillageQuery/ProcessDownlondURLQuery", () => store.DownloadUrl());
            return app;
        }

        private static Device Session(HttpContext context)
        {
            return (Device)context.Items[nameof(Device)];
        }

        private static string BaseUrl(HttpContext context)
        {
            return context.Request.Scheme + "://" + context.Request.Host;
        }
    }
}
