/*
 * Drives the modal settings screen: the signed-in email, the app version, three push-notification
 * toggles and the current notification frequency, plus commands for acknowledgements, the
 * frequency picker and closing. Each toggle reads its value straight from the push notification
 * service. Setting a new value runs a private command that calls the service and raises the
 * property again once both the call and a one-second delay finish. A messenger subscription raises
 * NotificationFrequency whenever a frequency change is broadcast, and ViewDestroy disposes it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Attributes;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Messages;
using Humanizer;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters.Hints;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Enhanced.Mobile.ViewModels.Shared
{
    [ModalViewModel]
    public sealed class SettingsViewModel : BaseViewModel
    {
        readonly IPushNotificationService _pushNotificationService;
        readonly IAccountStorageService _accountStorageService;
        readonly IDisposable _notificationFrequencyChangedSubscription;

        public SettingsViewModel(IMvxMessenger messenger, IPushNotificationService pushNotificationService, ISavedCredentialService savedCredentialService, IStoreService storeService, IAccountStorageService accountStorageService)
        {
            // Subscribing on the main thread keeps this raise on the UI thread. The handler
            // ignores the message and only makes bindings re-read the humanized value from the
            // service.
            _notificationFrequencyChangedSubscription = messenger.SubscribeOnMainThread<NotificationFrequencyChangedMessage>(_ => RaisePropertyChanged(() => NotificationFrequency));
            _pushNotificationService = pushNotificationService;
            _accountStorageService = accountStorageService;
            // Only the username output is kept. A null username becomes an empty string, and
            // Prepare treats that as the signal to ask account storage.
            savedCredentialService.Load(out var username, out _);
            Email = username ?? string.Empty;
            // Joins the store's version name and code with a hyphen; for example, name 2.1 and
            // code 45 give 2.1-45.
            AppVersion = $"{storeService.VersionName}-{storeService.VersionCode}";
            AcknowledgementsCommand = new AsyncDelegateCommand(Acknowledgements);
            // The three toggle commands are private and take the new bool. Each can-execute
            // predicate reads its CanSet flag, whose field starts false and changes only through
            // the public setter.
            SetDailyJournalNotificationsCommand = new AsyncDelegateCommand<bool>(SetDailyJournalNotificationsAsync, () => CanSetDailyJournalNotifications);
            SetObservationNotificationsCommand = new AsyncDelegateCommand<bool>(SetObservationNotificationsAsync, () => CanSetObservationNotifications);
            SetCasualBookingAvailabilityNotificationsCommand = new AsyncDelegateCommand<bool>(SetCasualBookingAvailabilityNotificationsAsync, () => CanSetCasualBookingAvailabilityNotifications);
            NotificationFrequencyCommand = new AsyncDelegateCommand(NotificationFrequencyAction);
            CloseCommand = new AsyncDelegateCommand(Close);
        }

        /// <summary>
        /// Disposing before the base teardown stops frequency messages from raising on a destroyed
        /// screen.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _notificationFrequencyChangedSubscription.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        async Task Acknowledgements(CancellationToken cancellationToken)
        {
            await ShowViewModel<AcknowledgementsViewModel>();
        }

        async Task NotificationFrequencyAction(CancellationToken cancellationToken)
        {
            await ShowViewModel<NotificationFrequencyViewModel>();
        }

        async Task Close(CancellationToken cancellationToken)
        {
            await ChangePresentation(new MvxClosePresentationHint(this));
        }

        public string Email
        {
            get { return _email; }
            private set
            {
                // The comparison is ordinal, so a value that differs only in case still counts as
                // a change and is raised.
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        string _email;

        public string AppVersion
        {
            get { return _appVersion; }
            private set
            {
                if (string.Equals(_appVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _appVersion = value;
                RaisePropertyChanged(() => AppVersion);
            }
        }

        string _appVersion;

        public bool CanSetDailyJournalNotifications
        {
            get { return _canSetDailyJournalNotifications; }
            set
            {
                if (_canSetDailyJournalNotifications == value)
                {
                    return;
                }
                _canSetDailyJournalNotifications = value;
                RaisePropertyChanged(() => CanSetDailyJournalNotifications);
            }
        }

        /// <summary>
        /// There is no backing field, so the getter always reflects the service. A value equal to
        /// the service's is ignored; any other runs the command and raises at once. The service may
        /// still return the old value until the command's own raise after the save.
        /// </summary>
        public bool DailyJournalNotifications
        {
            get { return _pushNotificationService.DailyJournalNotifications; }
            set
            {
                if (DailyJournalNotifications == value)
                {
                    return;
                }
                SetDailyJournalNotificationsCommand.Execute(value);
                RaisePropertyChanged(() => DailyJournalNotifications);
            }
        }

        bool _canSetDailyJournalNotifications;

        public bool CanSetObservationNotifications
        {
            get { return _canSetObservationNotifications; }
            set
            {
                if (_canSetObservationNotifications == value)
                {
                    return;
                }
                _canSetObservationNotifications = value;
                RaisePropertyChanged(() => CanSetObservationNotifications);
            }
        }
        
        /// <summary>
        /// Follows the same pattern as DailyJournalNotifications, routed through
        /// SetObservationNotificationsCommand.
        /// </summary>
        public bool ObservationNotifications
        {
            get { return _pushNotificationService.ObservationNotifications; }
            set
            {
                if (ObservationNotifications == value)
                {
                    return;
                }
                SetObservationNotificationsCommand.Execute(value);
                RaisePropertyChanged(() => ObservationNotifications);
            }
        }

        bool _canSetObservationNotifications;

        public bool CanSetCasualBookingAvailabilityNotifications
        {
            get { return _canSetCasualBookingAvailabilityNotifications; }
            set
            {
                if (_canSetCasualBookingAvailabilityNotifications == value)
                {
                    return;
                }
                _canSetCasualBookingAvailabilityNotifications = value;
                RaisePropertyChanged(() => CanSetCasualBookingAvailabilityNotifications);
            }
        }

        /// <summary>
        /// Follows the same pattern, routed through
        /// SetCasualBookingAvailabilityNotificationsCommand.
        /// </summary>
        public bool CasualBookingAvailabilityNotifications
        {
            get { return _pushNotificationService.CasualBookingAvailabilityNotifications; }
            set
            {
                if (CasualBookingAvailabilityNotifications == value)
                {
                    return;
                }
                SetCasualBookingAvailabilityNotificationsCommand.Execute(value);
                RaisePropertyChanged(() => CasualBookingAvailabilityNotifications);
            }
        }

        bool _canSetCasualBookingAvailabilityNotifications;

        /// <summary>
        /// Read-only text holding the service's current frequency, humanized into title-case words.
        /// It is raised only by the messenger subscription.
        /// </summary>
        public string NotificationFrequency
        {
            get { return _pushNotificationService.NotificationFrequency.Humanize(LetterCasing.Title); }
        }

        public ICommand AcknowledgementsCommand { get; }

        ICommand SetObservationNotificationsCommand { get; }

        ICommand SetCasualBookingAvailabilityNotificationsCommand { get; }

        ICommand SetDailyJournalNotificationsCommand { get; }

        public ICommand NotificationFrequencyCommand { get; }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// The 1000 ms delay starts before the service call, so the two run together and the toggle
        /// takes at least a second. The property is raised only after both succeed, so a failed or
        /// cancelled call skips the raise.
        /// </summary>
        async Task SetDailyJournalNotificationsAsync(bool dailyJournalNotifications, CancellationToken cancellationToken)
        {
            var delayTask = Task.Delay(1000, cancellationToken);
            var setDailyJournalNotificationsTask = _pushNotificationService.SetDailyJournalNotificationsAsync(dailyJournalNotifications, cancellationToken);
            await Task.WhenAll(delayTask, setDailyJournalNotificationsTask);
            await RaisePropertyChanged(() => DailyJournalNotifications);
        }

        /// <summary>
        /// Uses the same timing as the daily journal setter, then raises ObservationNotifications.
        /// </summary>
        async Task SetObservationNotificationsAsync(bool observationNotifications, CancellationToken cancellationToken)
        {
            var delayTask = Task.Delay(1000, cancellationToken);
            var setObservationNotificationsTask = _pushNotificationService.SetObservationNotificationsAsync(observationNotifications, cancellationToken);
            await Task.WhenAll(delayTask, setObservationNotificationsTask);
            await RaisePropertyChanged(() => ObservationNotifications);
        }

        /// <summary>
        /// Uses the same timing, then raises CasualBookingAvailabilityNotifications.
        /// </summary>
        async Task SetCasualBookingAvailabilityNotificationsAsync(bool casualBookingAvailabilityNotifications, CancellationToken cancellationToken)
        {
            var delayTask = Task.Delay(1000, cancellationToken);
            var setCasualBookingAvailabilityNotificationsTask = _pushNotificationService.SetCasualBookingAvailabilityNotificationsAsync(casualBookingAvailabilityNotifications, cancellationToken);
            await Task.WhenAll(delayTask, setCasualBookingAvailabilityNotificationsTask);
            await RaisePropertyChanged(() => CasualBookingAvailabilityNotifications);
        }

        /// <summary>
        /// Queries account storage only when the constructor found no saved username, and stores a
        /// null result as an empty string. Because the method is async void, callers return before
        /// the lookup ends, and base.Prepare runs only after it.
        /// </summary>
        public override async void Prepare()
        {
            if (string.IsNullOrEmpty(Email))
            {
                var username = await _accountStorageService.GetUsername();
                Email = username ?? string.Empty;
            }
            base.Prepare();
        }
    }
}
