/*
 * Declares how platform code reports a push device token or its failure, and reads or stores a
 * registration id.
 */
using System.Threading.Tasks;

namespace Enhanced.Mobile.Contracts
{
    public interface IPushNotificationRegisterTokenService
    {
        Task FailedToRegisterDeviceTokenAsync(string errorDescription);

        void RegisterDeviceToken(string deviceToken, NotificationVendor notificationVendor);

        bool GetRegistrationId(out string registrationId);

        void SetRegistrationId(string registrationId);
    }
}
