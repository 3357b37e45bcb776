using System.Linq;
using System.Text.RegularExpressions;

namespace IxmeTor.Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// Adds "http://" to a link that has no scheme; null and empty text stay as they are.
        /// </summary>
        public static string ToHttpUrl(this string url)
        {
            if (string.IsNullOrEmpty(url) || url.StartsWith("http://") || url.StartsWith("https://"))
            {
                return url;
            }
            return "http://" + url;
        }

        /// <summary>
        /// True for a non-empty text of digits only.
        /// </summary>
        public static bool IsNumber(this string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(char.IsDigit);
        }

        public static string TrimNullable(this string text)
        {
            return text?.Trim();
        }

        public static bool IsValidEmailFormat(this string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Digits with an optional leading "+", spaces and dashes between them.
        /// </summary>
        public static bool IsValidPhoneNumberFormat(this string phoneNumber)
        {
            return Regex.IsMatch(phoneNumber, @"^\+?[0-9][0-9 \-]*[0-9]$");
        }

        /// <summary>
        /// Cuts the text to at most the given number of characters.
        /// </summary>
        public static string LimitChar(this string text, int maxLength)
        {
            if (text == null || text.Length <= maxLength)
            {
                return text;
            }
            return text.Substring(0, maxLength);
        }
    }
}
