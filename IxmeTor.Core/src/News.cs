/*
 * Carries one news item: text fields, a creation time held as a 64-bit number, optional video data
 * and three address properties whose setters store the result of ToHttpUrl. GetListDetailsText
 * builds a one-line label from the village and creation time, and IsValid checks the headline,
 * author and detail against the limits declared below.
 */
using System;
using System.Globalization;
namespace IxmeTor.Core
{
    public class News
    {
        /// <summary>
        /// Character limits used by IsValid: a value of exactly the limit passes, and one character
        /// more fails.
        /// </summary>
        public const int HeadlineMaxLength = 100;
        public const int DetailMaxLength = 4000;
        public const int AuthorMaxLength = 50;
        private string videoUrl;
        private string imageUrl;
        private string videoThumbnailUrl;

        public string Id { get; set; }

        public string VillageName { get; set; }
        public string Headline { get; set; }
        public string Detail { get; set; }
        public string Author { get; set; }
        public Int64 CreatedDate { get; set; }
        public VideoType? VideoType { get; set; }
        public bool IsOfficialNews { get; set; }
        public string MunicipalityName { get; set; }
        public string DefaultLinkToApp { get; set; }

        public string VideoUrl
        {
            get
            {
                return videoUrl;
            }
            set
            {
                videoUrl = value.ToHttpUrl();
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

        public string VideoThumbnailUrl
        {
            get
            {
                return videoThumbnailUrl;
            }
            set
            {
                videoThumbnailUrl = value.ToHttpUrl();
            }
        }

        public string GetListDetailsText()
        {
            // DateUtil converts CreatedDate outside the try block, so a failed conversion is not
            // caught by the fallback below.
            DateTime dateTime = DateUtil.ConvertLongDateToDateTime(CreatedDate);

            try
            {
                return string.Format("{0} {1} {2}", VillageName, dateTime.ToString("d"), dateTime.ToString("HH:mm"));
            }
            catch (Exception)
            {
                // If formatting with the current culture throws, the label is rebuilt with the
                // fixed en-GB culture, which gives a day/month/year short date and a 24-hour time.
                return string.Format("{0} {1} {2}", VillageName, dateTime.ToString("d", new CultureInfo("en-GB")), dateTime.ToString("HH:mm", new CultureInfo("en-GB")));
            }
        }

        public string NewsImage { get; set; }

        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(Headline) || Headline.Length > HeadlineMaxLength)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Author) || Author.Length > AuthorMaxLength)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Detail) || Detail.Length > DetailMaxLength)
            {
                return false;
            }

            return true;
        }
    }
}
