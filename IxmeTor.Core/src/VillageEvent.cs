using System;

namespace IxmeTor.Core
{
    /// <summary>
    /// Event as listed in the calendar; the dates are sent as long values.
    /// </summary>
    public class VillageEvent
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string MunicipalityName { get; set; }

        public string VillageName { get; set; }

        public bool IsOfficialEvent { get; set; }

        public long StartDate { get; set; }

        public long EndDate { get; set; }

        /// <summary>
        /// Start date and time, then the end time, e.g. "03/05/2015 14:00 - 16:00" under en-GB; an
        /// event that ends on another day shows the end date too.
        /// </summary>
        public string GetEventTimeText()
        {
            DateTime start = DateUtil.ConvertLongDateToDateTime(StartDate);
            DateTime end = DateUtil.ConvertLongDateToDateTime(EndDate);
            string endText = end.Date == start.Date ? end.ToString("HH:mm") : end.ToString("d") + " " + end.ToString("HH:mm");
            return string.Format("{0} {1} - {2}", start.ToString("d"), start.ToString("HH:mm"), endText);
        }
    }
}
