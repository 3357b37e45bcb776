/*
 * Carries the full record for one point of interest: name, image, description, address,
 * coordinates and contact data. The website passes through ToHttpUrl whenever it is set.
 */
namespace IxmeTor.Core
{
    public class PointOfInterestDetail
    {
        /// <summary>
        /// Holds the value already converted by ToHttpUrl, so the getter returns it unchanged.
        /// </summary>
        private string website;

        public PointOfInterestDetail()
        {

        }

        public string PointOfInterestId
        {
            get;
            set;
        }

        public string VillageName
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string ImageUrl
        {
            get;
            set;
        }

        public string Detail
        {
            get;
            set;
        }

        public string Address
        {
            get;
            set;
        }

        public float Latitude
        {
            get;
            set;
        }

        public float Longitude
        {
            get;
            set;
        }

        public string PhoneNumber
        {
            get;
            set;
        }

        public string Email
        {
            get;
            set;
        }

        public string Website
        {
            get
            {
                return this.website;
            }
            set
            {
                // Each assignment is converted through the string extension ToHttpUrl, and only
                // its result is kept.
                this.website = value.ToHttpUrl();
            }
        }
    }
}
