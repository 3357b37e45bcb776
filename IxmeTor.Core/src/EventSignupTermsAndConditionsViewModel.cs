/*
 * Reads the signup payment terms text once, in the constructor, from the setting service; the
 * property is never set again afterwards.
 */
namespace IxmeTor.Core
{

    public class EventSignupTermsAndConditionsViewModel : ViewModelBase
    {
        #region Constructors
        public EventSignupTermsAndConditionsViewModel(ISettingService settingService)
        {
            this.TermsAndConditionsText = settingService.GetSignupPaymentTermsAndConditions();
        }
        #endregion

        #region Properties
        public string TermsAndConditionsText { get; private set; }
        #endregion
    }
}
