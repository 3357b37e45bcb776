/*
 * Holds the signup payload together with the validation rules it shares with the entry form. The
 * static checks take raw values, so the view model can test each field as it changes. IsValid runs
 * the same checks on the assembled object in the order name, email, phone, count and terms, and
 * returns false at the first failure.
 */
namespace IxmeTor.Core
{
    using System;

    public class VillageEventSignup
    {
        #region Constants
        /// <summary>
        /// NumberOfPeopleToSignupMaxLength (3) is a text length, while
        /// NumberOfPeopleToSignupMaxLimit (10) caps the parsed count; the view model exposes all of
        /// these limits.
        /// </summary>
        public const int ParticipantNameMaxLength = 50;
        public const int NumberOfPeopleToSignupMaxLimit = 10;
        public const int NumberOfPeopleToSignupMaxLength = 3;
        public const int ParticipantEmailMaxLength = 50;
        public const int ParticipantPhoneNumberMaxLength = 15;
        #endregion

        #region Properties
        public string EventId { get; set; }

        public string ParticipantName { get; set; }

        public int NumberOfPeopleToSignup { get; set; }

        public string ParticipantEmail { get; set; }

        public string ParticipantPhoneNumber { get; set; }

        public bool AcceptTermsAndConditions { get; set; }
        #endregion

        #region Methods
        public bool IsValid()
        {
            // A missing EventId throws rather than returning false, so callers get an exception
            // instead of an invalid-form result.
            if (string.IsNullOrEmpty(EventId))
            {
                throw new Exception("EventId is required");
            }

            if (!IsValidParticipantName(this.ParticipantName))
            {
                return false;
            }

            if (!IsValidParticipantEmail(this.ParticipantEmail))
            {
                return false;
            }

            if (!IsValidParticipantPhoneNumber(this.ParticipantPhoneNumber))
            {
                return false;
            }

            if (!IsValidNumberOfPeopleToSignup(this.NumberOfPeopleToSignup))
            {
                return false;
            }

            if (!IsValidAcceptTermsAndConditions(this.AcceptTermsAndConditions))
            {
                return false;
            }

            return true;
        }

        public static bool IsValidParticipantName(string participantName)
        {
            // Whitespace-only input fails, and the length is taken as given: a 50-character name
            // passes, a 51-character one fails.
            if (string.IsNullOrWhiteSpace(participantName)
                || participantName.Length > VillageEventSignup.ParticipantNameMaxLength)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The format check runs last and only after the null and length checks pass, so
        /// IsValidEmailFormat never receives null; the phone check below follows the same order.
        /// </summary>
        public static bool IsValidParticipantEmail(string participantEmail)
        {
            if (string.IsNullOrWhiteSpace(participantEmail)
                  || participantEmail.Length > VillageEventSignup.ParticipantEmailMaxLength
                  || !participantEmail.IsValidEmailFormat())
            {
                return false;
            }
            return true;
        }

        public static bool IsValidParticipantPhoneNumber(string participantPhoneNumber)
        {
            if (string.IsNullOrWhiteSpace(participantPhoneNumber)
                  || participantPhoneNumber.Length > VillageEventSignup.ParticipantPhoneNumberMaxLength
                  || !participantPhoneNumber.IsValidPhoneNumberFormat())
            {
                return false;
            }
            return true;
        }

        public static bool IsValidNumberOfPeopleToSignup(int numberOfPeople)
        {
            // Accepts 1 to 10 only: 0 (the view model's parse fallback), negative values and 11
            // all fail.
            if (numberOfPeople > VillageEventSignup.NumberOfPeopleToSignupMaxLimit
                || numberOfPeople <= 0)
            {
                return false;
            }
            return true;
        }

        public static bool IsValidAcceptTermsAndConditions(bool acceptTermsAndConditions)
        {
            // Terms must be accepted; false is invalid.
            return acceptTermsAndConditions;
        }

        #endregion


    }
}
