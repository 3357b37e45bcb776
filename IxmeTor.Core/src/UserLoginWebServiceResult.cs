/*
 * Login reply: the device id, token and OS as returned by the server, plus the user's village
 * data.
 */
namespace IxmeTor.Core
{
    public class UserLoginWebServiceResult : WebServiceResult
    {
        public string DeviceId { get; set; }
        public string DeviceToken { get; set; }
        public string DeviceOS { get; set; }
        public VillageWebServiceResult Village { get; set; }
    }
}
