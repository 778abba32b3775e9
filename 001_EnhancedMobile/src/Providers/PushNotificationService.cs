/*
 * Keeps the user's push-notification settings, three on/off kinds and a frequency, in preferences
 * and in step with the server. On sign-in it reloads the settings from the server in parallel,
 * then asks for a device token if any kind is on or a hub registration already exists. On sign-out
 * it deletes the hub registration. Each setter posts to the server first and updates the stored
 * preference only after that request succeeds. Calls that set the three kinds run one after
 * another through a stored task, so each waits for the previous one before reading the current
 * values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.Models;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace Enhanced.Mobile.Providers
{
    [SuppressMessage("Async Void", "AsyncFixer04:A disposable object used in a fire & forget async call.", Justification = "Exceptions are handled internally and Task will complete regardless.")]
    internal sealed class PushNotificationService : IPushNotificationService
    {
        public bool DailyJournalNotifications
        {
            // An unset preference reads as false, and the private setter writes straight to
            // preferences without any server call.
            get => _preferenceService.GetBoolean(DailyJournalNotificationsKey) ?? false;
            private set => _preferenceService.SetBoolean(DailyJournalNotificationsKey, value);
        }

        public bool ObservationNotifications
        {
            get => _preferenceService.GetBoolean(ObservationNotificationsKey) ?? false;
            private set => _preferenceService.SetBoolean(ObservationNotificationsKey, value);
        }

        public bool CasualBookingAvailabilityNotifications
        {
            get => _preferenceService.GetBoolean(CasualBookingAvailabilityNotificationsKey) ?? false;
            private set => _preferenceService.SetBoolean(CasualBookingAvailabilityNotificationsKey, value);
        }

        public NotificationFrequency NotificationFrequency
        {
            // An unset preference reads as 0, cast to NotificationFrequency.
            get => (NotificationFrequency)(_preferenceService.GetInt32(NotificationFrequencyKey) ?? 0);
            private set
            {
                // Every assignment publishes NotificationFrequencyChangedMessage, even when the
                // value has not changed, so subscribers also hear about the refresh done at
                // sign-in.
                _preferenceService.SetInt32(NotificationFrequencyKey, (int)value);
                _messenger.Publish(new NotificationFrequencyChangedMessage(this, value));
            }
        }

        public PushNotificationService(IAuthenticationService authenticationService, IEndpointService endpointService, IExceptionService exceptionService, IHttpService httpService, IMvxMessenger messenger, IPushNotificationDeviceTokenService pushNotificationDeviceTokenService, IPushNotificationRegisterTokenService pushNotificationRegisterTokenService, IPreferenceService preferenceService)
        {
            _authenticationService = authenticationService;
            _exceptionService = exceptionService;
            _httpService = httpService;
            _messenger = messenger;
            _pushNotificationDeviceTokenService = pushNotificationDeviceTokenService;
            _pushNotificationRegisterTokenService = pushNotificationRegisterTokenService;
            _preferenceService = preferenceService;

            // Hub calls go under the external store base and the notification settings under the
            // web UI base. Both relative paths end in a slash, so names such as
            // NotificationFrequency resolve beneath them.
            _notificationHubUri = new Uri(endpointService.ExternalStoreUri, "api/NotificationHub/");
            _notificationsUri = new Uri(endpointService.WebUIUri, "api/Notifications/");

            _authenticationService.SignedIn += AuthenticationServiceOnSignedIn;
            _authenticationService.SigningOut += AuthenticationServiceOnSigningOut;
        }

        /// <summary>
        /// As an async void event handler, this passes every failure, including one from either
        /// refresh, to the exception service instead of raising it.
        /// </summary>
        private async void AuthenticationServiceOnSignedIn(object sender, EventArgs eventArgs)
        {
            try
            {
                await _authenticationService.ExecuteWithCancellationTokenAsync(async cancellationToken =>
                {
                    // Both requests start before either is awaited, so they run at the same time.
                    // WhenAll throws if either fails, and then the device-token step below is
                    // skipped.
                    var refreshFrequencyTask = RefreshFrequencyAsync(cancellationToken);
                    var refreshNotificationsTask = RefreshNotificationsAsync(cancellationToken);

                    await Task.WhenAll(refreshFrequencyTask, refreshNotificationsTask);
                });

                // Checked after the refresh, so the server's values decide. An existing
                // registration id also triggers the token request, even when all three kinds are
                // off.
                if (DailyJournalNotifications ||
                    ObservationNotifications ||
                    CasualBookingAvailabilityNotifications ||
                    _pushNotificationRegisterTokenService.GetRegistrationId(out var _))
                {
                    await _pushNotificationDeviceTokenService.TryGetDeviceTokenAsync();
                }
            }
            catch (Exception exception)
            {
                await _exceptionService.HandleExceptionAsync(exception);
            }
        }

        private async Task RefreshFrequencyAsync(CancellationToken cancellationToken)
        {
            var notificationHubNotificationFrequencyUri = new Uri(_notificationHubUri, "NotificationFrequency");
            var notificationFrequencyJson = await _httpService.GetAsync(notificationHubNotificationFrequencyUri.ToString(), null, true, cancellationToken);
            NotificationFrequency = JsonConvert.DeserializeObject<NotificationFrequency>(notificationFrequencyJson);
        }

        private async Task RefreshNotificationsAsync(CancellationToken cancellationToken)
        {
            var notificationsJson = await _httpService.GetAsync(_notificationsUri.ToString(), null, true, cancellationToken);
            var notifications = JsonConvert.DeserializeObject<Notifications>(notificationsJson);

            DailyJournalNotifications = notifications.DailyJournalNotifications;
            ObservationNotifications = notifications.ObservationNotifications;
            CasualBookingAvailabilityNotifications = notifications.CasualBookingAvailabilityNotifications;
        }

        /// <summary>
        /// No cancellation token is passed, so the delete runs until it completes or fails.
        /// </summary>
        private async void AuthenticationServiceOnSigningOut(object sender, SigningOutEventArgs eventArgs)
        {
            try
            {
                await DeleteRegistrationAsync(CancellationToken.None);
            }
            catch (Exception exception)
            {
                await _exceptionService.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// The preference changes only after SetNotificationsAsync completes; if that call throws,
        /// the stored value stays as it was.
        /// </summary>
        public async Task SetDailyJournalNotificationsAsync(bool dailyJournalNotifications, CancellationToken cancellationToken)
        {
            await SetNotificationsAsync(dailyJournalNotifications: dailyJournalNotifications, cancellationToken: cancellationToken);

            DailyJournalNotifications = dailyJournalNotifications;
        }

        public async Task SetObservationNotificationsAsync(bool observationNotifications, CancellationToken cancellationToken)
        {
            await SetNotificationsAsync(observationNotifications: observationNotifications, cancellationToken: cancellationToken);

            ObservationNotifications = observationNotifications;
        }

        public async Task SetCasualBookingAvailabilityNotificationsAsync(bool casualBookingAvailabilityNotifications, CancellationToken cancellationToken)
        {
            await SetNotificationsAsync(casualBookingAvailabilityNotifications: casualBookingAvailabilityNotifications, cancellationToken: cancellationToken);

            CasualBookingAvailabilityNotifications = casualBookingAvailabilityNotifications;
        }

        /// <summary>
        /// Starts the POST, then waits for both it and delayTask, so the method takes at least as
        /// long as delayTask. The frequency is stored, and the change message published, only if
        /// both succeed.
        /// </summary>
        public async Task SetNotificationFrequencyAsync(Task delayTask, NotificationFrequency notificationFrequency, CancellationToken cancellationToken)
        {
            var notificationHubNotificationFrequencyUri = new Uri(_notificationHubUri, "NotificationFrequency");
            var postTask = _httpService.PostAsync(notificationHubNotificationFrequencyUri.ToString(), new { notificationFrequency }, true, cancellationToken);

            await Task.WhenAll(delayTask, postTask);

            NotificationFrequency = notificationFrequency;
        }

        /// <summary>
        /// First waits for any earlier call to finish, then fills each null argument from the
        /// stored value, so changing one kind resends all three. For example, with daily and casual
        /// stored as false, SetObservationNotificationsAsync(true) posts false, true, false and
        /// requests a device token. With all three false, the hub registration is deleted alongside
        /// the post.
        /// </summary>
        private async Task SetNotificationsAsync(bool? dailyJournalNotifications = null, bool? observationNotifications = null, bool? casualBookingAvailabilityNotifications = null, CancellationToken cancellationToken = default)
        {
            // The earlier call's cancellation by its own token is swallowed, but any other failure
            // of that call is rethrown here before this call sends anything.
            await AwaitSetTaskAsync();

            dailyJournalNotifications = dailyJournalNotifications ?? DailyJournalNotifications;
            observationNotifications = observationNotifications ?? ObservationNotifications;
            casualBookingAvailabilityNotifications = casualBookingAvailabilityNotifications ?? CasualBookingAvailabilityNotifications;

            var notificationTasks = new List<Task>();

            if ((dailyJournalNotifications == true) ||
                (observationNotifications == true) ||
                (casualBookingAvailabilityNotifications == true))
            {
                // This is awaited before the post starts, so the token request finishes first;
                // when all kinds are off, the delete and the post run at the same time instead.
                await _pushNotificationDeviceTokenService.TryGetDeviceTokenAsync();
            }
            else
            {
                notificationTasks.Add(DeleteRegistrationAsync(cancellationToken));
            }

            var setNotificationsTask = _httpService.PostJsonAsync(_notificationsUri.ToString(), new { dailyJournalNotifications, observationNotifications, casualBookingAvailabilityNotifications }, true, cancellationToken);
            notificationTasks.Add(setNotificationsTask);

            // Stored so that the next call, through AwaitSetTaskAsync, waits for this one and can
            // tell this call's own cancellation apart from other errors.
            _setCancellationToken = cancellationToken;
            var setTask = _setTask = Task.WhenAll(notificationTasks);
            
            // Exceptions, this call's own cancellation included, are passed on to the caller, but
            // the stored task is cleared in every case.
            await AwaitSetTaskAsync();
            await setTask;
        }

        /// <summary>
        /// Does nothing when no id is stored. The id is cleared locally before the request, so it
        /// is gone from preferences even if the server call fails.
        /// </summary>
        private async Task DeleteRegistrationAsync(CancellationToken cancellationToken)
        {
            if (_pushNotificationRegisterTokenService.GetRegistrationId(out var registrationId))
            {
                _pushNotificationRegisterTokenService.SetRegistrationId(string.Empty);

                var deleteRegistrationUri = new Uri(_notificationHubUri, "DeleteRegistration");
                await _httpService.PostJsonAsync(deleteRegistrationUri.ToString(), new { registrationId }, true, cancellationToken);
            }
        }

        /// <summary>
        /// Copies the fields first because the finally block resets them. Only an
        /// OperationCanceledException for the token saved with that task is swallowed, and the
        /// fields are cleared whether the task succeeded, was cancelled or failed.
        /// </summary>
        private async Task AwaitSetTaskAsync()
        {
            var setCancellationToken = _setCancellationToken;
            var setTask = _setTask;

            if (setTask != null)
            {
                try
                {
                    await setTask;
                }
                catch (OperationCanceledException operationCanceledException) when (operationCanceledException.CancellationToken == setCancellationToken)
                {
                }
                finally
                {
                    _setCancellationToken = default;
                    _setTask = null;
                }
            }
        }

        /// <summary>
        /// Shape of the JSON returned by the notifications endpoint, read by
        /// RefreshNotificationsAsync.
        /// </summary>
        private sealed class Notifications
        {
            public bool DailyJournalNotifications { get; set; }

            public bool ObservationNotifications { get; set; }

            public bool CasualBookingAvailabilityNotifications { get; set; }
        }

        private const string DailyJournalNotificationsKey = "PushNotificationService.DailyJournalNotifications";
        private const string ObservationNotificationsKey = "PushNotificationService.ObservationNotifications";
        private const string CasualBookingAvailabilityNotificationsKey = "PushNotificationService.CasualBookingAvailabilityNotifications";
        private const string NotificationFrequencyKey = "PushNotificationService.NotificationFrequency";
        private readonly IAuthenticationService _authenticationService;
        private readonly IExceptionService _exceptionService;
        private readonly IHttpService _httpService;
        private readonly IMvxMessenger _messenger;
        private readonly IPushNotificationDeviceTokenService _pushNotificationDeviceTokenService;
        private readonly IPushNotificationRegisterTokenService _pushNotificationRegisterTokenService;
        private readonly IPreferenceService _preferenceService;

        private readonly Uri _notificationHubUri;
        private readonly Uri _notificationsUri;

        private CancellationToken _setCancellationToken;
        private Task _setTask;
    }
}
