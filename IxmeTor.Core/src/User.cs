/*
 * Maps one row of the SQLite table User, keyed by the _id column.
 */
using SQLite;

namespace IxmeTor.Core
{
    [Table("User")]
    public class User
    {
        private int id;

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

        public string DeviceId { get; set; }

        public string MobileDeviceId { get; set; }

        /// <summary>
        /// LoginViewModel compares new tokens against this value to decide whether a fresh login is
        /// needed.
        /// </summary>
        public string DeviceToken { get; set; }

        public string DeviceOS { get; set; }
    }
}
