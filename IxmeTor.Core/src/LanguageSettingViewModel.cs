/*
 * Reads the language code from the setting service anew on each get. Saving runs on a thread-pool
 * task, so the caller can await it without blocking the UI thread.
 */
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class LanguageSettingViewModel : ViewModelBase
    {
        private readonly ISettingService settingService;

        public LanguageSettingViewModel(ISettingService settingService)
        {
            this.settingService = settingService;
        }

        public LanguageCode CurrentLanguageCode
        {
            get { return this.settingService.GetCurrentLanguageCode(); }
        }

        public Task SaveCurrentLanguageAsync(LanguageCode languageCode)
        {
            return Task.Run(() => this.settingService.SaveCurrentLanguageCode(languageCode));
        }
    }
}
