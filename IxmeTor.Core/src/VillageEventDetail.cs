namespace IxmeTor.Core
{
    /// <summary>
    /// Everything the event screens show; SignupPrice is the price for one person, null when the
    /// event has none.
    /// </summary>
    public class VillageEventDetail : VillageEvent
    {
        public string Description { get; set; }

        public string Address { get; set; }

        public bool IsAllowSignup { get; set; }

        public bool IsFreeSignup { get; set; }

        public decimal? SignupPrice { get; set; }

        /// <summary>
        /// Total for the given number of people, e.g. "150.00 kr." for three at 50.
        /// </summary>
        public string GetSignupPriceText(int numberOfPeople)
        {
            decimal total = (SignupPrice ?? 0) * numberOfPeople;
            return string.Format("{0:0.00} kr.", total);
        }
    }
}
