namespace IxmeTor.Core
{
    /// <summary>
    /// One message sent to the device; the alert text holds the title and the detail.
    /// </summary>
    public class Notification
    {
        public string NotificationHistoryId { get; set; }

        public string NotificationId { get; set; }

        public string NewsId { get; set; }

        public string AlertMessage { get; set; }

        public bool IsRead { get; set; }

        public long CreatedDate { get; set; }
    }
}
