/*
 * Maps a point-of-interest category to an SQLite table. The colour is stored as a JSON text column
 * and exposed through an ignored RGBAColor property that deserializes it on first read.
 */
using Newtonsoft.Json;
using SQLite;

namespace IxmeTor.Core
{
    [Table("PointOfInterestCategory")]
    public class PointOfInterestCategory
    {
        /// <summary>
        /// Cache behind Color; once filled, reads no longer look at ColorJsonString.
        /// </summary>
        RGBAColor color;

        public PointOfInterestCategory()
        {
        }

        /// <summary>
        /// Local row key kept apart from the string Id.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int DBId { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public string ColorJsonString { get; set; }

        [Ignore]
        public RGBAColor Color
        {
            get
            {
                if (this.color != null)
                    return this.color;

                // A null or empty JSON column yields a null colour and leaves the cache empty.
                if (!string.IsNullOrEmpty(ColorJsonString))
                {
                    this.color = JsonConvert.DeserializeObject<RGBAColor>(ColorJsonString);
                    return this.color;
                }

                return null;
            }
            set
            {
                this.color = value;
                // Keeps the stored JSON column in step with the cached object.
                ColorJsonString = JsonConvert.SerializeObject(this.color);
            }
        }

        public bool IsUseForFilter { get; set; }
    }
}
