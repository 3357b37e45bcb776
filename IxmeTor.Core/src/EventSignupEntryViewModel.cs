/*
 * Backs the event signup form. Each input setter stores the raw value, checks it against
 * VillageEventSignup's static rules and raises a change notification for the matching IsValid
 * flag. The number of people is kept both as the typed string and as a parsed int, and the int
 * feeds both validation and the price text. SignupVillageEventAsync checks every field again,
 * builds a VillageEventSignup, checks that object too and sends it to the village service on a
 * pool thread while IsLoading is set. EventDetail must be assigned before TotalAmountText is read
 * or a signup is built.
 */
namespace IxmeTor.Core
{
    using IxmeTor.Localization;
    using System;
    using System.Threading.Tasks;
    using Cirrious.CrossCore;

    public class EventSignupEntryViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// Each constant equals the name of the property it announces, so bindings on that property
        /// refresh when the name is raised.
        /// </summary>
        public const string IsValidParticipantNamePropertyName = "IsValidParticipantName";
        public const string IsValidNumberOfPeoplePropertyName = "IsValidNumberOfPeople";
        public const string IsValidEmailPropertyName = "IsValidEmail";
        public const string IsValidPhoneNumberPropertyName = "IsValidPhoneNumber";
        public const string IsValidAcceptTermsAndConditionsPropertyName = "IsValidAcceptTermsAndConditions";
        public const string TotalAmountTextPropertyName = "TotalAmountText";
        #endregion

        #region MemberVariables
        private string participantName;
        /// <summary>
        /// Parsed form of numberOfPeopleToSignup, kept at 0 whenever the text is not a number; it
        /// drives validation and the total price.
        /// </summary>
        private int numberOfSignup;
        private string numberOfPeopleToSignup;
        private string participantEmail;
        private string participantPhoneNumber;
        private bool acceptTermsAndConditions;
        private bool isValidParticipantName;
        private bool isValidNumberOfPeople;
        private bool isValidEmail;
        private bool isValidPhoneNumber;
        private bool isValidAcceptTermsAndConditions;

        private readonly IVillageService villageService;
        #endregion

        #region Constructors
        public EventSignupEntryViewModel(IVillageService villageService)
        {
            this.villageService = villageService;

            // These three flags start true, while the name and terms flags keep the default false,
            // so only name and terms read as invalid before anything is entered.
            this.isValidEmail = true;
            this.isValidNumberOfPeople = true;
            this.isValidPhoneNumber = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Must be set before TotalAmountText is read or a signup is built;
        /// CreateVillageEventSignup throws when it is null.
        /// </summary>
        public VillageEventDetail EventDetail { get; set; }

        /// <summary>
        /// Exposes VillageEventSignup's limit so the view can bind to it through the view model;
        /// the four properties below do the same.
        /// </summary>
        public int ParticipantNameMaxLength
        {
            get { return VillageEventSignup.ParticipantNameMaxLength; }
        }

        public int NumberOfPeopleToSignupMaxLimit
        {
            get { return VillageEventSignup.NumberOfPeopleToSignupMaxLimit; }
        }

        public int NumberOfPeopleToSignupMaxLength
        {
            get { return VillageEventSignup.NumberOfPeopleToSignupMaxLength; }
        }

        public int ParticipantEmailMaxLength
        {
            get { return VillageEventSignup.ParticipantEmailMaxLength; }
        }

        public int ParticipantPhoneNumberMaxLength
        {
            get { return VillageEventSignup.ParticipantPhoneNumberMaxLength; }
        }

        /// <summary>
        /// Tên người tham dự
        /// </summary>
        public string ParticipantName
        {
            get { return this.participantName; }
            set
            {
                this.participantName = value;
                // Validation runs on every set, so IsValidParticipantName always reflects the
                // current text.
                this.ValidateParticipantName();
            }
        }

        /// <summary>
        /// Số người tham gia
        /// </summary>
        public string NumberOfPeopleToSignup
        {
            get { return this.numberOfPeopleToSignup; }
            set
            {
                this.numberOfPeopleToSignup = value;
                // The text "3" gives a count of 3, while text for which IsNumber is false leaves
                // the count at 0, which ValidateNumberOfPeople then rejects.
                if (this.numberOfPeopleToSignup.IsNumber())
                {
                    this.numberOfSignup = Convert.ToInt32(this.numberOfPeopleToSignup);
                }
                else
                {
                    this.numberOfSignup = 0;
                }
                this.ValidateNumberOfPeople();

                // The price depends on the parsed count, so TotalAmountText is announced again
                // after every change.
                this.OnPropertyChanged(TotalAmountTextPropertyName);
            }
        }

        /// <summary>
        /// Email của người tham dự
        /// </summary>
        public string ParticipantEmail
        {
            get { return this.participantEmail; }
            set
            {
                this.participantEmail = value;
                this.ValidateParticipantEmail();
            }
        }

        /// <summary>
        /// Số điện thoại của người tham giam
        /// </summary>
        public string ParticipantPhoneNumber
        {
            get { return this.participantPhoneNumber; }
            set
            {
                this.participantPhoneNumber = value;
                this.ValidatePhoneNumber();
            }
        }

        /// <summary>
        /// Có chấp nhận điều khoản hay không
        /// </summary>
        public bool AcceptTermsAndConditions
        {
            get { return this.acceptTermsAndConditions; }
            set
            {
                this.acceptTermsAndConditions = value;
                this.ValidateAcceptTermsAndConditions();
            }
        }

        /// <summary>
        /// These flags are set only by the Validate methods, and each set raises PropertyChanged
        /// even when the value is unchanged.
        /// </summary>
        public bool IsValidParticipantName
        {
            get { return this.isValidParticipantName; }
            private set
            {
                this.isValidParticipantName = value;
                this.OnPropertyChanged(IsValidParticipantNamePropertyName);
            }
        }

        public bool IsValidNumberOfPeople
        {
            get { return this.isValidNumberOfPeople; }
            private set
            {
                this.isValidNumberOfPeople = value;
                this.OnPropertyChanged(IsValidNumberOfPeoplePropertyName);
            }
        }

        public bool IsValidEmail
        {
            get { return this.isValidEmail; }
            private set
            {
                this.isValidEmail = value;
                this.OnPropertyChanged(IsValidEmailPropertyName);
            }
        }

        public bool IsValidPhoneNumber
        {
            get { return this.isValidPhoneNumber; }
            private set
            {
                this.isValidPhoneNumber = value;
                this.OnPropertyChanged(IsValidPhoneNumberPropertyName);
            }
        }

        public bool IsValidAcceptTermsAndConditions
        {
            get { return this.isValidAcceptTermsAndConditions; }
            private set
            {
                this.isValidAcceptTermsAndConditions = value;
                this.OnPropertyChanged(IsValidAcceptTermsAndConditionsPropertyName);
            }
        }

        public string TotalAmountText
        {
            get
            {
                // Price formatting is left to EventDetail, which is given the parsed count; that
                // count is 0 for non-numeric text.
                return EventDetail.GetSignupPriceText(this.numberOfSignup);
            }
        }

        
        #endregion

        #region Methods

        /// <summary>
        /// Returns null instead of a task when validation fails, so callers must check for null
        /// before awaiting; an empty EventDetail.Id makes it throw.
        /// </summary>
        public Task<SignupEventResultDto> SignupVillageEventAsync()
        {
            // Refreshes every IsValid flag, so the view can show all errors at once rather than
            // only the first.
            if (ValidateViewModelData())
            {
                var villageEventSignup = CreateVillageEventSignup();
                // Runs the same rules again on the assembled object, whose text fields have been
                // trimmed.
                if (villageEventSignup.IsValid())
                {
                    // Set on the calling thread before the task is started, so the view sees
                    // loading as soon as this method returns.
                    this.IsLoading = true;

                    // The service call is blocked on a pool thread with .Result, so a failure
                    // there comes out as an AggregateException on the returned task. IsLoading is
                    // reset either way.
                    return Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            return this.villageService.SignupVillageEventAsync(villageEventSignup).Result;
                        }
                        finally
                        {
                            this.IsLoading = false;
                        }
                    });
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the form into a new VillageEventSignup obtained from Mvx.IocConstruct and takes
        /// the event id from EventDetail.
        /// </summary>
        private VillageEventSignup CreateVillageEventSignup()
        {
            if (EventDetail == null)
            {
                throw new Exception("EventDetail is required.");
            }

            var villageEventSignup = Mvx.IocConstruct<VillageEventSignup>();
            villageEventSignup.ParticipantName = ParticipantName.TrimNullable();
            villageEventSignup.ParticipantPhoneNumber = ParticipantPhoneNumber.TrimNullable();
            // Reached only after validation has passed, which needs the text to have parsed to a
            // count from 1 to 10.
            villageEventSignup.NumberOfPeopleToSignup = Convert.ToInt32(NumberOfPeopleToSignup);
            villageEventSignup.ParticipantEmail = ParticipantEmail.TrimNullable();
            villageEventSignup.AcceptTermsAndConditions = AcceptTermsAndConditions;
            villageEventSignup.EventId = EventDetail.Id;
            return villageEventSignup;
        }

        /// <summary>
        /// Only a non-free event with a SignupPrice returns false; a missing EventDetail, a set
        /// free flag or a null price all count as free.
        /// </summary>
        public bool CheckIsFreeSigupEvent()
        {
            if (EventDetail != null)
            {
                if (!EventDetail.IsFreeSignup)
                {
                    if (EventDetail.SignupPrice != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Validations
        private void ValidateParticipantName()
        {
            this.IsValidParticipantName = VillageEventSignup.IsValidParticipantName(this.participantName);
        }

        private void ValidateNumberOfPeople()
        {
            // Validates the parsed int, so non-numeric text is judged as 0.
            this.IsValidNumberOfPeople = VillageEventSignup.IsValidNumberOfPeopleToSignup(this.numberOfSignup);
        }

        private void ValidateParticipantEmail()
        {
            this.IsValidEmail = VillageEventSignup.IsValidParticipantEmail(this.participantEmail);
        }

        private void ValidatePhoneNumber()
        {
            this.IsValidPhoneNumber = VillageEventSignup.IsValidParticipantPhoneNumber(this.participantPhoneNumber);
        }

        private void ValidateAcceptTermsAndConditions()
        {
            this.IsValidAcceptTermsAndConditions = VillageEventSignup.IsValidAcceptTermsAndConditions(this.acceptTermsAndConditions);
        }

        /// <summary>
        /// All five checks run before the result is combined, so every flag is refreshed even when
        /// an earlier one fails.
        /// </summary>
        private bool ValidateViewModelData()
        {
            this.ValidateParticipantName();
            this.ValidateNumberOfPeople();
            this.ValidateParticipantEmail();
            this.ValidatePhoneNumber();
            this.ValidateAcceptTermsAndConditions();

            if (this.IsValidParticipantName && this.IsValidNumberOfPeople 
                && this.IsValidEmail && this.IsValidPhoneNumber && this.IsValidAcceptTermsAndConditions)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
