namespace IxmeTor.Core.Models.Village
{
    /// <summary>
    /// Link target after parsing. Either NewsId or EventId picks the screen to open.
    /// </summary>
    public class DeepLink
    {
        #region Properties
        public string Language { get; set; }

        public string NewsId { get; set; }

        public string EventId { get; set; }

        /// <summary>
        /// For the DeppLink from branch.io it is equal null.
        /// </summary>
        public string Url { get; set; }

        public string SharedVillageId { get; set; }

        #endregion

    }
}
