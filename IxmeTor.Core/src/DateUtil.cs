using System;

namespace IxmeTor.Core
{
    public static class DateUtil
    {
        /// <summary>
        /// The server sends dates as milliseconds since 1970-01-01 UTC; the result is local time.
        /// </summary>
        public static DateTime ConvertLongDateToDateTime(long date)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(date).LocalDateTime;
        }
    }
}
