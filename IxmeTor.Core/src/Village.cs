/*
 * Maps one row of the SQLite table Village, keyed by the _id column, while the separate string Id
 * holds the village's own identifier; Weather is marked Ignore, so it is never stored.
 */
using SQLite;

namespace IxmeTor.Core
{
    [Table("Village")]
    public class Village
    {
        private int dbId;

        [PrimaryKey]
        [Column("_id")]
        public int DBId
        {
            get
            {
                return 0;
            }
            set
            {
                this.dbId = value;
            }
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public float Latitude { get; set; }
        public float Longitude { get; set; }

        public string Landsbylift { get; set; }
        public int DefaultMapZoomInKilometres { get; set; }

		[Ignore]
		public Weather Weather { get; set; }
    }

}
