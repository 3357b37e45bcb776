namespace IxmeTor.Core
{
    public class PushNotificationViewModel : ViewModelBase
    {
        /// <summary>
        /// The first line of the alert is the title and the rest is the detail; a one-line alert
        /// has an empty detail.
        /// </summary>
        public static void GetTitleAndDetailFromAlertMessage(string alertMessage, out string title, out string detail)
        {
            var parts = (alertMessage ?? string.Empty).Split(new[] { '\n' }, 2);
            title = parts[0].Trim();
            detail = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        }
    }
}
