/*
 * Keeps this device registered with the notification hub. A registration id is created on the
 * server, stored in preferences, and then bound to the device token and vendor.
 * RegisterDeviceToken is a fire-and-forget entry point that does nothing unless the user is
 * authenticated, and it reports every exception to the exception service. When the hub answers
 * Gone for the stored id, the id is cleared and a new one is created, with at most two attempts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Exceptions;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.Resources;

namespace Enhanced.Mobile.Providers
{
    [SuppressMessage("Async Void", "AsyncFixer04:A disposable object used in a fire & forget async call.", Justification = "Exceptions are handled internally and Task will complete regardless.")]
    internal sealed class PushNotificationRegisterTokenService : IPushNotificationRegisterTokenService
    {
        public PushNotificationRegisterTokenService(IUserInteraction userInteraction, IExceptionService exceptionService, IAuthenticationService authenticationService, IPreferenceService preferenceService, IHttpService httpService, IEndpointService endpointService)
        {
            _userInteraction = userInteraction;
            _exceptionService = exceptionService;
            _authenticationService = authenticationService;
            _preferenceService = preferenceService;
            _httpService = httpService;

            // Because this base ends in a slash, names such as CreateRegistration resolve beneath
            // api/NotificationHub/.
            _notificationHubUri = new Uri(endpointService.ExternalStoreUri, "api/NotificationHub/");
        }

        /// <summary>
        /// Shows the user an alert, then reports the given description as the inner exception of an
        /// exception named after this method. A failure in either step is reported as well rather
        /// than thrown.
        /// </summary>
        public async Task FailedToRegisterDeviceTokenAsync(string errorDescription)
        {
            try
            {
                await _userInteraction.AlertAsync(PushNotificationServiceResources.FailedToRegisterDeviceTokenMessage, null, PushNotificationServiceResources.FailedToRegisterDeviceTokenTitle);
                var innerException = new Exception(errorDescription);
                var exception = new Exception(nameof(FailedToRegisterDeviceTokenAsync), innerException);
                await _exceptionService.HandleExceptionAsync(exception);
            }
            catch (Exception exception)
            {
                await _exceptionService.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited and its failures cannot be seen by the caller,
        /// so every exception is caught and passed to the exception service.
        /// </summary>
        public async void RegisterDeviceToken(string deviceToken, NotificationVendor notificationVendor)
        {
            try
            {
                if (_authenticationService.IsAuthenticated == true)
                {
                    await _authenticationService.ExecuteWithCancellationTokenAsync(cancellationToken => RegisterDeviceTokenAsync(deviceToken, notificationVendor, cancellationToken));
                }
            }
            catch (Exception exception)
            {
                await _exceptionService.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// Makes at most two passes. The first pass uses the stored id or creates one. If the hub
        /// answers Gone, the id is cleared and the second pass creates and stores a new id before
        /// trying again. If the second pass also gets Gone, the loop ends without an error; any
        /// other failure throws out of the loop at once.
        /// </summary>
        private async Task RegisterDeviceTokenAsync(string deviceToken, NotificationVendor notificationVendor, CancellationToken cancellationToken)
        {
            var retryCount = 0;
            while (retryCount < 2)
            {
                if (GetRegistrationId(out var registrationId) == false)
                {
                    // The server's raw response body is used as the id, and it is saved before the
                    // registration call, so it stays stored even if that call fails.
                    registrationId = await CreateRegistrationAsync(cancellationToken);
                    SetRegistrationId(registrationId);
                }

                if (await RegisterDeviceTokenAsync(registrationId, deviceToken, notificationVendor, cancellationToken))
                {
                    return;
                }

                // Clearing the id makes GetRegistrationId return false on the next pass, which
                // forces a new registration.
                SetRegistrationId(string.Empty);

                retryCount++;
            }
        }

        private async Task<string> CreateRegistrationAsync(CancellationToken cancellationToken)
        {
            var createRegistrationUri = new Uri(_notificationHubUri, "CreateRegistration");
            return await _httpService.PostAsync(createRegistrationUri.ToString(), null, true, cancellationToken);
        }

        /// <summary>
        /// Returns false only for HttpStatusCode.Gone; every other failure status or network error
        /// propagates.
        /// </summary>
        private async Task<bool> RegisterDeviceTokenAsync(string registrationId, string deviceToken, NotificationVendor notificationVendor, CancellationToken cancellationToken)
        {
            var createOrUpdateRegistrationUri = new Uri(_notificationHubUri, "CreateOrUpdateRegistration");

            try
            {
                await _httpService.PostJsonAsync(createOrUpdateRegistrationUri.ToString(), new
                {
                    registrationId,
                    deviceToken,
                    notificationVendor
                }, true, cancellationToken);
            }
            catch (HttpServiceException httpServiceException) when (httpServiceException.HttpStatusCode == HttpStatusCode.Gone)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null, empty or whitespace counts as no registration, which is why
        /// SetRegistrationId(string.Empty) works as clearing the id.
        /// </summary>
        public bool GetRegistrationId(out string registrationId)
        {
            registrationId = _preferenceService.GetString(PreferenceKey);

            return string.IsNullOrWhiteSpace(registrationId) == false;
        }

        public void SetRegistrationId(string registrationId)
        {
            _preferenceService.SetString(PreferenceKey, registrationId);
        }

        private readonly IUserInteraction _userInteraction;
        private readonly IExceptionService _exceptionService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IPreferenceService _preferenceService;
        private readonly IHttpService _httpService;

        private readonly Uri _notificationHubUri;

        private const string PreferenceKey = "PushNotificationService.RegistrationId";
    }
}
