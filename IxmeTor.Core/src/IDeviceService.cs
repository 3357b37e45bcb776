/*
 * Platform hook that supplies a device token (given the old one), the OS and a device id.
 */
namespace IxmeTor.Core
{
    public interface IDeviceService
    {
        string GetDeviceToken(string oldDeviceToken);

        string GetDeviceOS();

        string GetMobileDeviceId();
    }
}
