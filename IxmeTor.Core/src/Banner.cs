/*
 * Holds a banner's link target and image address; each setter stores the result of ToHttpUrl on
 * the given value, so the getters return that converted string.
 */
namespace IxmeTor.Core
{
    public class Banner
    {
        private string linkToBanner;
        private string imageUrl;

        public string LinkToBanner
        {
            get
            {
                return linkToBanner;
            }
            set
            {
                linkToBanner = value.ToHttpUrl();
            }
        }

        public string ImageUrl
        {
            get
            {
                return imageUrl;
            }
            set
            {
                imageUrl = value.ToHttpUrl();
            }
        }
    }
}
