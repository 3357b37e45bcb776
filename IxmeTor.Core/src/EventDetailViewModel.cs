using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class EventDetailViewModel : ViewModelBase
    {
        private readonly IVillageService villageService;
        private readonly ISettingService settingService;

        public EventDetailViewModel(IVillageService villageService, ISettingService settingService)
        {
            this.villageService = villageService;
            this.settingService = settingService;
        }

        public VillageEventDetail EventDetail { get; private set; }

        /// <summary>
        /// The app's download link that ConfigurationViewModel stored; null before it was loaded.
        /// </summary>
        public string DownloadAppLinkUrl
        {
            get { return Task.Run(() => this.settingService.GetCurrentSettingAsync()).Result.DownloadAppLinkUrl; }
        }

        /// <summary>
        /// A language given by a shared link overrides the app's language.
        /// </summary>
        public async Task LoadEventDetailAsync(string eventId, string language = null)
        {
            IsLoading = true;
            EventDetail = await this.villageService.GetEventDetailAsync(eventId, language);
            IsLoading = false;
        }
    }
}
