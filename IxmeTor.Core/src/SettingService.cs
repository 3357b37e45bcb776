/*
 * Reads and updates the app setting through the repository, falling back to a Setting built by the
 * Mvx container when none is stored. Every member except GetCurrentSettingAsync gets the setting
 * by blocking on a pool-thread task, either directly or through GetCurrentLanguageCode. The
 * language maps to a two-letter code that is sent to the REST service when the stored signup
 * payment terms are empty.
 */
using Cirrious.CrossCore;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class SettingService : ISettingService
    {
        private readonly ISettingRepository settingRepository;
        private readonly IRestService restService;

        public SettingService(ISettingRepository settingRepository, IRestService restService)
        {
            this.settingRepository = settingRepository;
            this.restService = restService;
        }


        public async Task<Setting> GetCurrentSettingAsync()
        {
            // The fallback Setting is returned but not saved, so it is not stored until one of the
            // save methods writes it.
            return await settingRepository.GetSettingAsync() ?? Mvx.IocConstruct<Setting>();
        }
        public LanguageCode GetCurrentLanguageCode()
        {
            // The await runs on a pool thread before Result blocks, so its continuation does not
            // need the caller's context; this avoids a deadlock when called from the UI thread.
            return Task.Run(async () => await GetCurrentSettingAsync()).Result.LanguageCode;
        }

        public void SaveCurrentLanguageCode(LanguageCode languageCode)
        {
            Setting setting = Task.Run(async () => await GetCurrentSettingAsync()).Result;
            setting.LanguageCode = languageCode;
            // Waits for the store, so the screens opened next read the new language.
            Task.Run(() => settingRepository.SaveSettingAsync(setting)).Wait();
        }

        public string GetCurrentLanguageCodeString()
        {
            switch(GetCurrentLanguageCode())
            {
                case LanguageCode.German:
                    return "de";
                case LanguageCode.Danish:
                    return "da";
                case LanguageCode.English:
                    return "en";
            }

            // Any other language code falls back to the device culture's two-letter language name.
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }


        /// <summary>
        /// Because the method is async void, callers cannot await it or see a failed save, and the
        /// read still blocks.
        /// </summary>
        public async void SaveDownloadAppLinkUrl(string url)
        {
            Setting setting = Task.Run(async () => await GetCurrentSettingAsync()).Result;
            setting.DownloadAppLinkUrl = url;
            await settingRepository.SaveSettingAsync(setting);
        }

        public void SyncSignupPaymentTermsAndConditionsWithServer()
        {
            Setting currentSetting = Task.Run(async () => await GetCurrentSettingAsync()).Result;
            if(string.IsNullOrEmpty(currentSetting.SignupPaymentTermsAndConditions))
            {
                // Returns before the request finishes; the continuation fills in and saves the
                // terms later on a pool thread, into the setting as it is stored by then.
                restService.GetSignupPaymentTermsAndConditionsAsync(GetCurrentLanguageCodeString()).ContinueWith(task =>
                {
                    currentSetting = Task.Run(async () => await GetCurrentSettingAsync()).Result;
                    // A faulted request stores an empty string, so the next sync call sees empty
                    // terms and fetches again.
                    currentSetting.SignupPaymentTermsAndConditions = task.Exception == null ? task.Result : string.Empty; 
                    settingRepository.SaveSettingAsync(currentSetting);
                });
            }    
        }

        public string GetSignupPaymentTermsAndConditions()
        {
            return Task.Run(async () => await GetCurrentSettingAsync()).Result.SignupPaymentTermsAndConditions;
        }
    }
}
