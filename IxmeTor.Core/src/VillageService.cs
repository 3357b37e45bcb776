/*
 * Gives view models one entry point for village data: the chosen village is read and written
 * through the repository, while news, events, notifications, weather, banners, images and links
 * come from the REST service. Most methods forward straight to the REST service, and
 * language-dependent ones first read the current language code from the setting service and pass
 * it along. Reading and saving the village block the caller until the repository finishes. Weather
 * and event signup run the REST call inside a worker task and add fallbacks to its result. Only
 * the weather method hands its cancellation token onward, to the task factory.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxmeTor.Core.Models.Village;
using IxmeTor.Localization;

namespace IxmeTor.Core
{
	/// <summary>
	/// Keeps no state beyond the three injected collaborators, so the one shared singleton instance
	/// can serve every caller.
	/// </summary>
	public class VillageService : IVillageService
	{
		private readonly IRestService restService;
		private readonly IVillageRepository villageRepository;
		private readonly ISettingService settingSerivce;
		public VillageService(IVillageRepository villageRepository, IRestService restService, ISettingService settingSerivce)
		{
			this.restService = restService;
			this.villageRepository = villageRepository;
			this.settingSerivce = settingSerivce;
		}

		/// <summary>
		/// Runs the repository call on the thread pool and blocks on Result, returning the stored
		/// village synchronously. Because the await happens inside Task.Run, its continuation does
		/// not need the caller's context while the caller is blocked. Repository failures surface
		/// wrapped in an AggregateException.
		/// </summary>
		public Village GetCurrentVillage()
		{
			return Task
				.Run(async () => await this.villageRepository.GetVillageAsync())
				.Result;
		}

		/// <summary>
		/// Despite the name, this returns only after the save completes, and a repository failure
		/// is rethrown as an AggregateException from Wait.
		/// </summary>
		public void SaveCurrentVillageAsync(Village village)
		{
			// Waits for the store, so a read that follows sees the saved village.
			Task.Run(() => villageRepository.SaveVillageAsync(village)).Wait();
		}


		public async Task ClearCurrentVillageAsync()
		{
			await villageRepository.ClearVillageAsync();
		}

		public async Task<IList<Village>> GetVillagesAsync(CancellationToken cancellationToken = default)
		{
			return await restService.GetVillagesAsync();
		}
			
		/// <summary>
		/// A null village yields null without calling the service.
		/// </summary>
		public Task<Weather> GetWeatherForVillageAsync(Village village, CancellationToken cancellationToken = default)
		{
			return Task.Factory.StartNew<Weather>(
				() =>
			{
				Weather weather = null;
				if (village != null)
				{
					string language = this.settingSerivce.GetCurrentLanguageCodeString();	
					// Blocks the worker task until the REST call finishes, sending the village
					// coordinates and the current language code.
					weather = this.restService.GetWeatherByApiAsync(village.Latitude, village.Longitude, language).Result;
					// Return local weather data when service is unavailable.
					if (weather == null)
					{
						// The stored Weather can itself be null, in which case null is returned.
						weather = village.Weather;
					}
				}
				return weather;
			}, cancellationToken);
		}
			
		public Task<IList<News>> GetNewsListAsync(int offset, int limit, CancellationToken cancellationToken = default)
		{
			return restService.GetNewsListAsync(offset, limit);
		}

		public Task<IList<News>> GetNewsListIncludeClusterAsync(int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId, CancellationToken cancellationToken = default)
		{
			return restService.GetNewsListIncludeClusterAsync(offset, limit, isIncludeNearbyVillage, nearbyVillagesId);
		}	

		public Task<Banner> GetBannerAsync(CancellationToken cancellationToken = default)
		{
			var language = this.settingSerivce.GetCurrentLanguageCodeString();
			return restService.GetBannerAsync(language);
		}

		public Task<byte[]> DownloadImageFromAuthorizedUrl(string bannerImageUrl, CancellationToken cancellationToken = default)
		{
			return restService.DownloadImageFromAuthorizedUrl(bannerImageUrl);
		}

		/// <summary>
		/// When a notification history id is given, the notification detail request is started but
		/// not awaited and its result is discarded. The news detail request is sent straight away
		/// in either case.
		/// </summary>
		public Task<News> GetNewsDetailAsync(string newsId, string fromNotificationHistoryId = null, CancellationToken cancellationToken = default)
		{
			if (!string.IsNullOrEmpty(fromNotificationHistoryId))
			{
				GetNotificationDetailAsync(fromNotificationHistoryId);
			}
			return restService.GetNewsDetailAsync(newsId);
		}

		public Task<byte[]> DownloadImageFromUrl(string imageUrl, CancellationToken cancellationToken = default)
		{
			return restService.DownloadImageFromUrl(imageUrl);
		}

		public async Task<bool> SaveNewsAsync(News news, CancellationToken cancellationToken = default)
		{
			var saveNewsResult = await restService.SaveNewsAsync(news);

			return saveNewsResult.Success;
		}
			
		public Task<bool> ValidateVideoUrl(string videoUrl, CancellationToken cancellationToken = default)
		{
			return restService.ValidateVideoUrl(videoUrl);
		}

		public Task<IList<Notification>> GetNotificationListAsync(int offset, int limit, CancellationToken cancellationToken = default)
		{
			return restService.GetNotificationsAsync(offset, limit);
		}

		public Task<Notification> GetNotificationDetailAsync(string notificationHistoryId, CancellationToken cancellationToken = default)
		{
			return restService.GetNotificationDetailAsync(notificationHistoryId);
		}

		/// <summary>
		/// Overwrites the fields of an existing village in place and leaves it untouched if either
		/// argument is null.
		/// </summary>
		public void UpdateVillageFromVillageWebServiceResult(Village village, VillageWebServiceResult villageWebServiceResult)
		{
			if (village != null && villageWebServiceResult != null)
			{
				village.Id = villageWebServiceResult.Id;
				village.Landsbylift = villageWebServiceResult.Landsbylift;
				// Invariant culture makes "55.67" parse as 55.67 even on devices whose culture
				// uses a comma decimal separator. A null or malformed string throws at this point,
				// after Id and Landsbylift have already been overwritten.
				village.Latitude = float.Parse(villageWebServiceResult.Latitude, CultureInfo.InvariantCulture);
				village.Longitude = float.Parse(villageWebServiceResult.Longitude, CultureInfo.InvariantCulture);
				village.Name = villageWebServiceResult.Name;
				village.DefaultMapZoomInKilometres = villageWebServiceResult.DefaultMapZoomInKilometres;
			}
		}

		/// <summary>
		/// The language code is read on every call, so events come back in whatever language is
		/// currently selected.
		/// </summary>
		public Task<IList<VillageEvent>> GetEventsAsync(int offset, int limit, CancellationToken cancellationToken = default)
		{
			var language = this.settingSerivce.GetCurrentLanguageCodeString();
			return restService.GetEventsAsync(language, offset, limit);
		}

		public Task<IList<VillageEvent>> GetEventsIncludeClusterAsync(int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId, CancellationToken cancellationToken = default)
		{
			var language = this.settingSerivce.GetCurrentLanguageCodeString();
			return restService.GetEventsIncludeClusterAsync(language, offset, limit, isIncludeNearbyVillage, nearbyVillagesId);
		}

		/// <summary>
		/// A non-empty language argument overrides the current setting, while null or "" falls back
		/// to it.
		/// </summary>
		public Task<VillageEventDetail> GetEventDetailAsync(string eventId, string language = null, CancellationToken cancellationToken = default)
		{
			var currenLanguage = this.settingSerivce.GetCurrentLanguageCodeString();
			if (!string.IsNullOrEmpty(language))
			{
				currenLanguage = language;
			}
			return restService.GetEventDetailAsync(eventId, currenLanguage);
		}

		/// <summary>
		/// Blocks a worker task on the REST signup and turns the web service result into a DTO that
		/// always carries Success and, on failure, a displayable message.
		/// </summary>
		public Task<SignupEventResultDto> SignupVillageEventAsync(VillageEventSignup villageEventSignup, CancellationToken cancellationToken = default)
		{
			return Task.Factory.StartNew(
				() =>
				{
					var language = this.settingSerivce.GetCurrentLanguageCodeString();
					var signupEventWebServiceResult = this.restService.SignupEventAsync(villageEventSignup, language).Result;
					var signupEventResultDto = new SignupEventResultDto();
					// A null result is treated as a failed signup with the generic localized error
					// text.
					if (signupEventWebServiceResult == null)
					{
						signupEventResultDto.Success = false;
						signupEventResultDto.ErrorMessage = Strings.EventSignupEntry_AlertMessage_Signup_Error_Description;
					}
					else
					{
						signupEventResultDto.Success = signupEventWebServiceResult.Success;
						if (!signupEventWebServiceResult.Success)
						{
							if (signupEventWebServiceResult.Errors != null && signupEventWebServiceResult.Errors.Count > 0)
							{
								// Server errors are shown one per line, so ["Full", "Closed"]
								// becomes "Full\r\nClosed".
								signupEventResultDto.ErrorMessage = string.Join("\r\n", signupEventWebServiceResult.Errors);
							}
							else
							{
								// A failure without any listed errors still gets the generic
								// localized message, so ErrorMessage is never left empty when
								// Success is false.
								signupEventResultDto.ErrorMessage = Strings.EventSignupEntry_AlertMessage_Signup_Error_Description;
							}
						}
					}
					// PaymentUrl is copied whether or not the signup succeeded, and the
					// null-conditional leaves it null when no result came back.
					signupEventResultDto.PaymentUrl = signupEventWebServiceResult?.PaymentUrl;
					return signupEventResultDto;
				});
		}

		public Task<string> GetDownloadAppLinkUrlAsync(CancellationToken cancellationToken = default)
		{
			return restService.GetDownloadAppLinkUrlAsync();
		}
			
		public Task<DeepLink> GetDeepLinkInfo(string BranchUrl, CancellationToken cancellationToken = default)
		{
			return restService.GetDeepLinkInfo(BranchUrl);
		}

		public Task<string> GetBranchLinkFromIdentityId(string urlWithIdentityId, CancellationToken cancellationToken = default)
		{
			return restService.GetBranchLinkFromIdentityId(urlWithIdentityId);
		}


    	/// <summary>
    	/// Synchronous pass-through; the answer comes entirely from the REST service.
    	/// </summary>
    	public bool CheckCookieAuthen()
		{
			return restService.CheckCookieAuthen();
		}
	}
}
