using System.Threading.Tasks;

namespace Enhanced.Mobile.Contracts
{
    public interface IPushNotificationDeviceTokenService
    {
        /// <summary>
        /// Asks the platform for the device's push token; the platform hands it on to
        /// IPushNotificationRegisterTokenService when it arrives.
        /// </summary>
        Task TryGetDeviceTokenAsync();
    }
}
