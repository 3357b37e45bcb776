/*
 * Fetches the app download link from the village service and stores it through the setting
 * service. LoadDownloadAppLinkUrlAsync runs on a pool thread and blocks on the service task. It
 * reports true only when the link is non-empty and was saved.
 */
namespace IxmeTor.Core
{
    using System.Threading.Tasks;

    public class ConfigurationViewModel : ViewModelBase
    {
        #region MemberVariables
        private readonly ISettingService settingService;
        private readonly IVillageService villageService;
        #endregion

        #region Constructors
        public ConfigurationViewModel(IVillageService villageService, ISettingService settingService)
        {
            this.settingService = settingService;
            this.villageService = villageService;
        }
        #endregion

        #region Methods
        public Task<bool> LoadDownloadAppLinkUrlAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                var downloadAppLinkUrl = this.villageService.GetDownloadAppLinkUrlAsync().Result;
                if (!string.IsNullOrEmpty(downloadAppLinkUrl))
                {
                    // settingService is not checked in the constructor, so when it is null the
                    // task returns false here instead of throwing.
                    if (settingService != null)
                    {
                        settingService.SaveDownloadAppLinkUrl(downloadAppLinkUrl);

                        return true;
                    }
                    return false;
                }
                return false;
            });
        }
        #endregion
    }
}
