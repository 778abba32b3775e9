// Stands in for the Firebase Cloud Messaging client, which this device does not have: the device
// token is made here once (a GUID), kept in the preferences, and handed on at once.
using System;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using JetBrains.Annotations;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The device's push token, handed to IPushNotificationRegisterTokenService as an FCM token.
    /// </summary>
    [UsedImplicitly]
    internal sealed class PushNotificationDeviceTokenService : IPushNotificationDeviceTokenService
    {
        private const string DeviceTokenKey = "PushNotificationDeviceTokenService.DeviceToken";

        private readonly IPreferenceService _preferenceService;
        private readonly IPushNotificationRegisterTokenService _pushNotificationRegisterTokenService;

        public PushNotificationDeviceTokenService(IPreferenceService preferenceService, IPushNotificationRegisterTokenService pushNotificationRegisterTokenService)
        {
            _preferenceService = preferenceService;
            _pushNotificationRegisterTokenService = pushNotificationRegisterTokenService;
        }

        public Task TryGetDeviceTokenAsync()
        {
            var deviceToken = _preferenceService.GetString(DeviceTokenKey);
            if (string.IsNullOrEmpty(deviceToken))
            {
                deviceToken = Guid.NewGuid().ToString("N");
                _preferenceService.SetString(DeviceTokenKey, deviceToken);
            }

            _pushNotificationRegisterTokenService.RegisterDeviceToken(deviceToken, NotificationVendor.Fcm);
            return Task.CompletedTask;
        }
    }
}
