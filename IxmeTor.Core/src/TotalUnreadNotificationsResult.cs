/*
 * Web service reply that carries the count of unread notifications.
 */
namespace IxmeTor.Core
{
    public class TotalUnreadNotificationsResult : WebServiceResult
    {
        public int TotalUnreadNotifications { get; set; }
    }
}
