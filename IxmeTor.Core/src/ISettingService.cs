/*
 * Settings access: the stored Setting, the current language as enum or string, the saved download
 * link, and signup payment terms that are synced from the server and then read back without
 * awaiting.
 */
namespace IxmeTor.Core
{
    using System.Threading.Tasks;

    /// <summary>
    /// Setting's Service
    /// </summary>
    public interface ISettingService
    {
        Task<Setting> GetCurrentSettingAsync();

        LanguageCode GetCurrentLanguageCode();

        string GetCurrentLanguageCodeString();

        void SaveCurrentLanguageCode(LanguageCode languageCode);

        void SaveDownloadAppLinkUrl(string url);

        void SyncSignupPaymentTermsAndConditionsWithServer();

        string GetSignupPaymentTermsAndConditions();
    }
}
