using SQLite;

namespace IxmeTor.Core
{
    [Table("Setting")]
    public class Setting
    {
        private int id;

        /// <summary>
        /// The getter always returns 0, so every save replaces the same single settings record.
        /// </summary>
        [PrimaryKey]
        [Column("_id")]
        public int Id
        {
            get
            {
                return 0;
            }
            set
            {
                this.id = value;
            }
        }

        public LanguageCode LanguageCode { get; set; }

        public string DownloadAppLinkUrl { get; set; }

        public string SignupPaymentTermsAndConditions { get; set; }
    }
}
