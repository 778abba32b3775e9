/*
 * Shows a modal one-section table with one row for every NotificationFrequency value, check-marks
 * the current one, and lets a tap change the push-notification frequency. Each row subscribes to
 * NotificationFrequencyChangedMessage on the main thread and recomputes its checkmark from the
 * service's current value. The tick therefore moves when that message arrives, not when a row is
 * tapped. The parent listens for each row's CanSelectedCommand changes and sets
 * CanSetNotificationFrequency to true only while every row's command can run.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Enhanced.Mobile.Forms.Attributes;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.Resources.Shared;
using Humanizer;
using MvvmCross.Plugin.Messenger;
using Enhanced.Mobile.Contracts;

namespace Enhanced.Mobile.ViewModels.Shared
{
    [ModalViewModel]
    public sealed class NotificationFrequencyViewModel : BaseViewModel
    {
        readonly IMvxMessenger _messenger;
        readonly IPushNotificationService _pushNotificationService;

        public NotificationFrequencyViewModel(IMvxMessenger messenger, IPushNotificationService pushNotificationService)
        {
            _messenger = messenger;
            _pushNotificationService = pushNotificationService;
        }

        /// <summary>
        /// Builds the rows, attaches the parent's PropertyChanged handler to each, and places them
        /// in a single section with the resource footer. The table exists only after this runs.
        /// </summary>
        public override void Prepare()
        {
            var rows = Enum.GetValues(typeof(NotificationFrequency))
                .Cast<NotificationFrequency>()
                .Select(nf =>
                {
                    var notificationFrequencyRowViewModel = new NotificationFrequencyRowViewModel(_messenger, _pushNotificationService, nf);
                    notificationFrequencyRowViewModel.PropertyChanged += NotificationFrequencyRowViewModelOnPropertyChanged;
                    return notificationFrequencyRowViewModel;
                });
            TableSectionViewModels = new ObservableCollection<TableSectionViewModel>
            {
                new TableSectionViewModel(rows)
                {
                    Footer = NotificationFrequencyViewModelResources.Footer
                }
            };
        }

        /// <summary>
        /// Starts true from its field initializer and is changed only by the row handler below.
        /// </summary>
        public bool CanSetNotificationFrequency
        {
            get { return _canSetNotificationFrequency; }
            private set
            {
                if (_canSetNotificationFrequency == value)
                {
                    return;
                }
                _canSetNotificationFrequency = value;
                RaisePropertyChanged(() => CanSetNotificationFrequency);
            }
        }

        void NotificationFrequencyRowViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The string must match the row property name exactly. Any other property name is
            // ignored.
            if (propertyChangedEventArgs.PropertyName == "CanSelectedCommand")
            {
                // Rescans every row in every section. A single row reporting false makes the
                // result false; it is true only when all rows report true.
                CanSetNotificationFrequency = TableSectionViewModels
                    .SelectMany(vm => vm.TableRowViewModels)
                    .OfType<NotificationFrequencyRowViewModel>()
                    .All(vm => vm.CanSelectedCommand);
            }
        }

        public ObservableCollection<TableSectionViewModel> TableSectionViewModels
        {
            get { return _tableSectionViewModels; }
            private set
            {
                if (Equals(_tableSectionViewModels, value))
                {
                    return;
                }
                _tableSectionViewModels = value;
                RaisePropertyChanged(() => TableSectionViewModels);
            }
        }

        ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

        bool _canSetNotificationFrequency = true;

        /// <summary>
        /// A table row tied to one frequency value. It owns its messenger subscription until
        /// ViewDestroy.
        /// </summary>
        public sealed class NotificationFrequencyRowViewModel : ProgressAccessoryRowViewModel
        {
            readonly IPushNotificationService _pushNotificationService;
            readonly NotificationFrequency _notificationFrequency;
            readonly IDisposable _notificationFrequencyChangedSubscription;

            public NotificationFrequencyRowViewModel(IMvxMessenger messenger, IPushNotificationService pushNotificationService, NotificationFrequency notificationFrequency)
            {
                _pushNotificationService = pushNotificationService;
                _notificationFrequency = notificationFrequency;

                _notificationFrequencyChangedSubscription = messenger.SubscribeOnMainThread<NotificationFrequencyChangedMessage>(OnNotificationFrequencyChangedMessage);
                // Calling the handler directly with null sets the initial checkmark. The handler
                // ignores its argument, so null does no harm.
                OnNotificationFrequencyChangedMessage(null);
                SelectedCommand = new AsyncDelegateCommand(SelectedCommandAsync, () => this.CanSelectedCommand);
                // Text is the enum member name humanized into title-case words.
                Text = notificationFrequency.Humanize(LetterCasing.Title);
            }

            public override void ViewDestroy(bool viewFinishing = true)
            {
                // Disposes the subscription before the base teardown, so a destroyed row stops
                // reacting to frequency messages.
                _notificationFrequencyChangedSubscription.Dispose();
                base.ViewDestroy(viewFinishing);
            }

            void OnNotificationFrequencyChangedMessage(NotificationFrequencyChangedMessage notificationFrequencyChangedMessage)
            {
                this.AccessoryType = _pushNotificationService.NotificationFrequency == _notificationFrequency
                    ? AccessoryType.Checkmark
                    : AccessoryType.None;
            }

            /// <summary>
            /// Tapping the frequency that is already selected returns at once. Otherwise the
            /// service receives a 250 ms delay task started here, along with the chosen value and
            /// the token. The command finishes when that service call does.
            /// </summary>
            async Task SelectedCommandAsync(CancellationToken cancellationToken)
            {
                if (_pushNotificationService.NotificationFrequency == _notificationFrequency)
                {
                    return;
                }
                var delayTask = Task.Delay(250, cancellationToken);
                await _pushNotificationService.SetNotificationFrequencyAsync(delayTask, _notificationFrequency, cancellationToken);
            }
        }
    }
}
