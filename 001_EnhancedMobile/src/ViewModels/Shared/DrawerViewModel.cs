/*
 * Runs the app's side drawer: it builds one command per menu destination, sends the user to a
 * start screen the first time its view is created, and routes notification, shortcut and
 * roll-selection messages to the right screen. The constructor wires each command to a private
 * Show method. ViewCreated then calls RegisterSubscriptions, which listens for sign-out, for the
 * filtered unit of work's refresh events and for messenger messages. The refresh events keep the
 * journal, observation and image counts current, and null while a refresh runs. Sign-out or
 * ViewDestroy releases every subscription, and _isFirstRun is saved to the bundle so a restored
 * view does not navigate again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.Resources.Shared;
using Enhanced.Mobile.ViewModels.Enrol;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;

namespace Enhanced.Mobile.ViewModels.Shared
{
    /// <summary>
    /// The drawer receives its start screen name through Parameters in Prepare, caches the
    /// payment-details check in Initialize, and begins navigating only once ViewCreated runs.
    /// </summary>
    public sealed class DrawerViewModel : InitializeViewModel<DrawerViewModel.Parameters>
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IEnrolContentAvailableService _enrolContentAvailableService;
        private readonly IObvitroContentAvailableService _obvitroContentAvailableService;
        private readonly IExceptionService _exceptionService;
        private readonly IFilteredUnitOfWork _filteredUnitOfWork;
        private readonly IMvxMessenger _messenger;
        private readonly IPlatformService _platformService;
        private readonly IUserInteraction _userInteraction;
        private readonly IPaymentDetailsService _paymentDetailsService;
        private readonly INavigationService _navigationService;
        private readonly ICalendarNavigationService _calendarNavigationService;
        /// <summary>
        /// Backing field for Configuration; ShowSessions and ShowPaymentDetails read its feature
        /// toggles to choose where to navigate.
        /// </summary>
        private IConfiguration _configuration;
        /// <summary>
        /// The six subscription handles below are assigned together by RegisterSubscriptions and
        /// disposed together by DisposeSubscriptions.
        /// </summary>
        private IDisposable _authenticationServiceSignedOutSubscription;
        private IDisposable _filteredUnitOfWorkRefreshedSubscription;
        private IDisposable _filteredUnitOfWorkRefreshingSubscription;
        private IDisposable _handleNotificationMessageSubscription;
        private IDisposable _handleShortcutItemMessageSubscription;
        private IDisposable _handleNavigateToCasualBookingRollSelectionSubscription;

        /// <summary>
        /// Every command wraps a private method that takes a CancellationToken. _isFirstRun starts
        /// true so that a new instance opens its start screen on ViewCreated; for a restored
        /// instance, ReloadFromBundle replaces that value with the saved one.
        /// </summary>
        public DrawerViewModel(
            IAuthenticationService authenticationService,
            IEnrolContentAvailableService enrolContentAvailableService,
            IObvitroContentAvailableService obvitroContentAvailableService,
            IExceptionService exceptionService,
            IFilteredUnitOfWork filteredUnitOfWork,
            IMvxMessenger messenger,
            IPlatformService platformService,
            IUserInteraction userInteraction,
            IPaymentDetailsService paymentDetailsService,
            INavigationService navigationService,
            IConfiguration configuration,
            ICalendarNavigationService calendarNavigationService)
        {
            _authenticationService = authenticationService;
            _enrolContentAvailableService = enrolContentAvailableService;
            _obvitroContentAvailableService = obvitroContentAvailableService;
            _exceptionService = exceptionService;
            _filteredUnitOfWork = filteredUnitOfWork;
            _messenger = messenger;
            _platformService = platformService;
            _userInteraction = userInteraction;
            _paymentDetailsService = paymentDetailsService;
            _navigationService = navigationService;
            _calendarNavigationService = calendarNavigationService;
            // Assigned through the property, so a change notification is raised as the view model
            // is built.
            Configuration = configuration;
            _isFirstRun = true;
            ShowHomeCommand = new AsyncDelegateCommand(ShowHome);
            ShowCasualBookingsCommand = new AsyncDelegateCommand(ShowCasualBookings);
            ShowSessionsCommand = new AsyncDelegateCommand(ShowSessions);
            ShowDailyJournalsCommand = new AsyncDelegateCommand(ShowDailyJournals);
            ShowObservationsCommand = new AsyncDelegateCommand(ShowObservations);
            ShowImagesCommand = new AsyncDelegateCommand(ShowImages);
            ShowGetStartedCommand = new AsyncDelegateCommand(ShowGetStarted);
            ShowPaymentDetailsCommand = new AsyncDelegateCommand(ShowPaymentDetails);
            ShowCentreDetailListingCommand = new AsyncDelegateCommand(ShowCentres);
            ShowContactsCommand = new AsyncDelegateCommand(ShowContacts);
            ShowSettingsCommand = new AsyncDelegateCommand(ShowSettings);
            SignOutCommand = new AsyncDelegateCommand(SignOut);
            ShowWelcomeCommand = new AsyncDelegateCommand(ShowWelcome);
        }

        /// <summary>
        /// async void, because the messenger expects a void callback. Every exception must be
        /// caught here, since nothing else can observe it. The loading flag is cleared once the
        /// navigation has finished or failed.
        /// </summary>
        private async void OnHandleNotificationMessage(HandleNotificationMessage handleNotificationMessage)
        {
            try
            {
                // Only a notification that arrives in the background shows the loading state,
                // because only a background notification leads on to a navigation.
                if (handleNotificationMessage.BackgroundNotification)
                {
                    IsLoadingNotification = true;
                }

                // The handler runs through the authentication service's
                // ExecuteWithCancellationTokenAsync, which hands it the cancellation token it
                // awaits with.
                await _authenticationService.ExecuteWithCancellationTokenAsync(cancellationToken => OnHandleNotificationMessageAsync(handleNotificationMessage, cancellationToken));
                IsLoadingNotification = false;
            }
            catch (Exception exception)
            {
                IsLoadingNotification = false;
                await _exceptionService.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// Makes sure every child named in the notification is in the filter and the data is fresh,
        /// then picks a screen to open. For example, with ChildIds [5, 7] where child 5 is already
        /// filtered and child 7 is not, child 5 causes RefreshAsync and child 7 causes
        /// SetChildFilteredAsync(7, true). With no child ids nothing is filtered or refreshed.
        /// </summary>
        private async Task OnHandleNotificationMessageAsync(HandleNotificationMessage handleNotificationMessage, CancellationToken cancellationToken)
        {
            var childIds = handleNotificationMessage.ChildIds;
            // Children are handled one at a time, and each child's work is awaited before the next
            // child starts.
            foreach (var childId in childIds)
            {
                // This list holds at most one task. It exists so that a child already in the
                // filter falls through to a plain refresh instead.
                var tasks = new List<Task>();

                if (!_filteredUnitOfWork.GetChildFiltered(childId))
                {
                    tasks.Add(_filteredUnitOfWork.SetChildFilteredAsync(childId, true, cancellationToken));
                }

                if (tasks.Any())
                {
                    await Task.WhenAll(tasks);
                }
                else
                {
                    await _filteredUnitOfWork.RefreshAsync(cancellationToken);
                }
            }

            var dailyJournalId = handleNotificationMessage.DailyJournalId;
            var observationId = handleNotificationMessage.ObservationId;
            var rollId = handleNotificationMessage.RollId;
            var casualBookingYear = handleNotificationMessage.CasualBookingYear;
            var casualBookingMonth = handleNotificationMessage.CasualBookingMonth;
            var casualBookingDay = handleNotificationMessage.CasualBookingDay;
            // Navigation happens only for background notifications, in a fixed order of priority:
            // a daily journal id wins over an observation id, and both win over a casual booking.
            if (handleNotificationMessage.BackgroundNotification)
            {
                if (dailyJournalId != null)
                {
                    await ShowObvitroTab(ShowObvitroTabPresentationHint.ObvitroTab.DailyJournals, dailyJournalId);
                }
                else if (observationId != null)
                {
                    await ShowObvitroTab(ShowObvitroTabPresentationHint.ObvitroTab.Observations, observationId);
                }
                else if (childIds.Any() && rollId != null && casualBookingYear != null && casualBookingMonth != null && casualBookingDay != null)
                {
                    await ShowCasualBookingModal(childIds.First(), rollId.Value, casualBookingYear.Value, casualBookingMonth.Value, casualBookingDay.Value);
                }
            }
        }

        /// <summary>
        /// The setter is private and returns early when the value is equal, so no change
        /// notification is raised for the same configuration.
        /// </summary>
        public IConfiguration Configuration
        {
            get { return _configuration; }
            private set
            {
                if (Equals(_configuration, value))
                {
                    return;
                }

                _configuration = value;

                RaisePropertyChanged(() => Configuration);
            }
        }

        public ICommand ShowHomeCommand { get; }
        public ICommand ShowSessionsCommand { get; }
        public ICommand ShowCasualBookingsCommand { get; }
        public ICommand ShowGetStartedCommand { get; }
        public ICommand ShowPaymentDetailsCommand { get; }
        public ICommand ShowCentreDetailListingCommand { get; }
        public ICommand ShowContactsCommand { get; }
        public ICommand ShowSettingsCommand { get; }
        public ICommand SignOutCommand { get; }

        private int? _filteredDailyJournalsCount;

        /// <summary>
        /// Null means the count is unknown because a refresh is under way. Otherwise it holds the
        /// size of the unit of work's FilteredDailyJournals after the last refresh.
        /// </summary>
        public int? FilteredDailyJournalsCount
        {
            get { return _filteredDailyJournalsCount; }
            private set
            {
                if (Equals(_filteredDailyJournalsCount, value))
                {
                    return;
                }

                _filteredDailyJournalsCount = value;

                RaisePropertyChanged(() => FilteredDailyJournalsCount);
            }
        }

        private int? _filteredObservationsCount;

        /// <summary>
        /// Follows the same rule as FilteredDailyJournalsCount: null during a refresh, otherwise
        /// the count of FilteredObservations.
        /// </summary>
        public int? FilteredObservationsCount
        {
            get { return _filteredObservationsCount; }
            private set
            {
                if (Equals(_filteredObservationsCount, value))
                {
                    return;
                }

                _filteredObservationsCount = value;

                RaisePropertyChanged(() => FilteredObservationsCount);
            }
        }

        private int? _filteredImagesCount;

        /// <summary>
        /// Follows the same rule as FilteredDailyJournalsCount: null during a refresh, otherwise
        /// the count of FilteredImages.
        /// </summary>
        public int? FilteredImagesCount
        {
            get { return _filteredImagesCount; }
            private set
            {
                if (Equals(_filteredImagesCount, value))
                {
                    return;
                }

                _filteredImagesCount = value;

                RaisePropertyChanged(() => FilteredImagesCount);
            }
        }

        public ICommand ShowDailyJournalsCommand { get; }
        public ICommand ShowObservationsCommand { get; }
        public ICommand ShowImagesCommand { get; }

        public ICommand ShowWelcomeCommand { get; }

        private HasPaymentDetailsResultDto _hasPaymentDetailsResult;

        /// <summary>
        /// Initialize fills this with the payment-details check. ShowPaymentDetails fetches it
        /// again while it is missing or negative. It stays null until one of those two has
        /// completed.
        /// </summary>
        private HasPaymentDetailsResultDto HasPaymentDetailsResult
        {
            get { return _hasPaymentDetailsResult; }
            set
            {
                if (Equals(_hasPaymentDetailsResult, value))
                {
                    return;
                }

                _hasPaymentDetailsResult = value;

                RaisePropertyChanged(() => HasPaymentDetailsResult);
            }
        }

        private bool _isLoadingNotification;

        /// <summary>
        /// OnHandleNotificationMessage sets this while it handles a background notification. The
        /// setter is public and skips the notification when the value does not change.
        /// </summary>
        public bool IsLoadingNotification
        {
            get { return _isLoadingNotification; }
            set
            {
                if (_isLoadingNotification == value)
                {
                    return;
                }

                _isLoadingNotification = value;

                RaisePropertyChanged(() => IsLoadingNotification);
            }
        }

        /// <summary>
        /// Bundle key for _isFirstRun. The flag is saved as the text of bool.ToString, "True" or
        /// "False", which bool.Parse reads back.
        /// </summary>
        private const string IsFirstRunKey = "IsFirstRunKey";
        private bool _isFirstRun;

        /// <summary>
        /// Saves the first-run flag so that a recreated view does not repeat the start navigation,
        /// and marks ShowGetStartedCommand as executable again. The cast relies on the constructor
        /// having created that command as an AsyncDelegateCommand.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data[IsFirstRunKey] = _isFirstRun.ToString();
            ((AsyncDelegateCommand)ShowGetStartedCommand).SetCanExecute(true);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Expects the key that SaveStateToBundle wrote. Reading Data by a key that is absent,
            // or parsing text that is not a boolean, throws.
            _isFirstRun = bool.Parse(state.Data[IsFirstRunKey]);
        }

        /// <summary>
        /// Subscriptions are registered on every view creation, but the start navigation happens
        /// only while _isFirstRun is still true.
        /// </summary>
        public override void ViewCreated()
        {
            RegisterSubscriptions();

            if (!_isFirstRun)
            {
                return;
            }

            SwitchViewModel(DefaultViewModel);
            // Cleared only after SwitchViewModel has started the command, so that ShowObvitroTab,
            // which reads _isFirstRun before its first await, still sees it as true and adds its
            // delay before sending the presentation hint.
            _isFirstRun = false;
        }

        /// <summary>
        /// DefaultViewModel is matched against the names in SwitchViewModel. A null or unknown name
        /// falls through to Home.
        /// </summary>
        public sealed class Parameters
        {
            public string DefaultViewModel { get; set; }
        }

        /// <summary>
        /// Registers the event and messenger handlers and brings the displayed counts up to date
        /// with the unit of work's current state, so nothing is missed before the first event
        /// arrives.
        /// </summary>
        private void RegisterSubscriptions()
        {
            _authenticationServiceSignedOutSubscription = _authenticationService
                .WeakSubscribe(nameof(_authenticationService.SignedOut), AuthenticationServiceOnSignedOut);
            _filteredUnitOfWorkRefreshedSubscription = _filteredUnitOfWork
                .WeakSubscribe(nameof(_filteredUnitOfWork.Refreshed), FilteredUnitOfWorkOnRefreshed);
            // Seeds the counts right away. The unit of work itself is passed as sender because
            // FilteredUnitOfWorkOnRefreshed casts sender to read its collections.
            FilteredUnitOfWorkOnRefreshed(_filteredUnitOfWork, null);
            _filteredUnitOfWorkRefreshingSubscription = _filteredUnitOfWork
                .WeakSubscribe(nameof(_filteredUnitOfWork.Refreshing), FilteredUnitOfWorkOnRefreshing);
            // This runs after the seeding above. If a refresh is already in progress, the counts
            // that were just seeded are cleared to null again, to match what a Refreshing event
            // would have done.
            if (_filteredUnitOfWork.IsRefreshing)
            {
                FilteredUnitOfWorkOnRefreshing(null, null);
            }
            // SubscribeOnMainThread delivers each message on the main thread, so the handlers can
            // change bound properties and navigate directly.
            _handleNotificationMessageSubscription = _messenger
                .SubscribeOnMainThread<HandleNotificationMessage>(OnHandleNotificationMessage);
            _handleShortcutItemMessageSubscription = _messenger
                .SubscribeOnMainThread<HandleShortcutItemMessage>(m => { SwitchViewModel(m.ViewModel); });
            // A roll-selection message opens the casual booking context with the message's
            // provider and service as a tuple, and passes "AddToBackStack" = "True" as a
            // presentation value.
            _handleNavigateToCasualBookingRollSelectionSubscription = _messenger
                .SubscribeOnMainThread<HandleNavigateToCasualBookingRollSelection>(async m => await ShowViewModel<CasualBookingContextViewModel, CasualBookingContextViewModel.Parameters>(new CasualBookingContextViewModel.Parameters{SelectedProviderService = (m.ProviderId, m.ServiceId)}, new Dictionary<string, string> {{"AddToBackStack", "True"}}));
        }

        /// <summary>
        /// Maps a screen name to its command and starts it with Execute(null), without waiting for
        /// it to finish. "Bookings" goes to ShowSessionsCommand, not to ShowCasualBookingsCommand.
        /// A null or unrecognised name, for example "Profile", reaches the default branch and opens
        /// Home.
        /// </summary>
        private void SwitchViewModel(string viewModel)
        {
            switch (viewModel)
            {
                case "GetStarted":
                    ShowGetStartedCommand.Execute(null);
                    break;
                case "Home":
                    ShowHomeCommand.Execute(null);
                    break;
                case "Bookings":
                    ShowSessionsCommand.Execute(null);
                    break;
                case "CasualBookings":
                    ShowCasualBookingsCommand.Execute(null);
                    break;
                case "DailyJournals":
                    ShowDailyJournalsCommand.Execute(null);
                    break;
                case "Observations":
                    ShowObservationsCommand.Execute(null);
                    break;
                case "Images":
                    ShowImagesCommand.Execute(null);
                    break;
                case "PaymentDetails":
                    ShowPaymentDetailsCommand.Execute(null);
                    break;
                case "Contacts":
                    ShowContactsCommand.Execute(null);
                    break;
                case "Centres":
                    ShowCentreDetailListingCommand.Execute(null);
                    break;
                case "Settings":
                    ShowSettingsCommand.Execute(null);
                    break;
                case "SignOut":
                    SignOutCommand.Execute(null);
                    break;
                case "Welcome":
                    ShowWelcomeCommand.Execute(null);
                    break;
                default:
                    ShowHomeCommand.Execute(null);
                    break;
            }
        }

        /// <summary>
        /// Only stores the start screen name. The navigation itself is deferred to ViewCreated,
        /// when the view exists.
        /// </summary>
        public override void Prepare(Parameters parameters)
        {
            DefaultViewModel = parameters.DefaultViewModel;
        }

        /// <summary>
        /// The check runs with CancellationToken.None, so it is never cancelled. Its result is
        /// cached in HasPaymentDetailsResult for ShowPaymentDetails.
        /// </summary>
        public override async Task Initialize()
        {
            HasPaymentDetailsResult = await _paymentDetailsService.HasPaymentDetailsAsync(CancellationToken.None);
        }

        private string _defaultViewModel;

        /// <summary>
        /// Compared ordinally, so a name that differs only in case counts as a change.
        /// SwitchViewModel, however, matches names exactly.
        /// </summary>
        private string DefaultViewModel
        {
            get { return _defaultViewModel; }
            set
            {
                if (string.Equals(_defaultViewModel, value, StringComparison.Ordinal))
                {
                    return;
                }

                _defaultViewModel = value;

                RaisePropertyChanged(() => DefaultViewModel);
            }
        }

        /// <summary>
        /// Opens the sign-in screen as a modal and then drops all subscriptions, so this drawer
        /// stops reacting to refreshes and messages for the signed-out session.
        /// </summary>
        private void AuthenticationServiceOnSignedOut(object sender, EventArgs eventArgs)
        {
            _navigationService.PushModalAsync<SignInViewModelV2>(string.Empty);
            DisposeSubscriptions();
        }

        /// <summary>
        /// Subscriptions are released before the base teardown runs.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            DisposeSubscriptions();
            base.ViewDestroy(viewFinishing);
        }

        private void DisposeSubscriptions()
        {
            _authenticationServiceSignedOutSubscription.Dispose();
            _filteredUnitOfWorkRefreshedSubscription.Dispose();
            _filteredUnitOfWorkRefreshingSubscription.Dispose();
            _handleNotificationMessageSubscription.Dispose();
            _handleShortcutItemMessageSubscription.Dispose();
            _handleNavigateToCasualBookingRollSelectionSubscription.Dispose();
        }

        /// <summary>
        /// The cast requires sender to be the unit of work. The Refreshed event and
        /// RegisterSubscriptions both supply it.
        /// </summary>
        private void FilteredUnitOfWorkOnRefreshed(object sender, EventArgs eventArgs)
        {
            var filteredUnitOfWork = (IFilteredUnitOfWork)sender;
            FilteredDailyJournalsCount = filteredUnitOfWork.FilteredDailyJournals.Count;
            FilteredObservationsCount = filteredUnitOfWork.FilteredObservations.Count;
            FilteredImagesCount = filteredUnitOfWork.FilteredImages.Count;
        }

        /// <summary>
        /// The counts are cleared to null instead of being kept, so stale numbers are not shown
        /// while new data loads. Sender is never read, which is why RegisterSubscriptions can pass
        /// null.
        /// </summary>
        private void FilteredUnitOfWorkOnRefreshing(object sender, EventArgs eventArgs)
        {
            FilteredDailyJournalsCount = null;
            FilteredObservationsCount = null;
            FilteredImagesCount = null;
        }

        /// <summary>
        /// The child is found by ChildId among the keys of ChildRolls, and that key object is then
        /// used to index its rolls. If the child or the roll is not found, the method returns
        /// without navigating and without an alert.
        /// </summary>
        private async Task ShowCasualBookingModal(int childId, int rollId, int year, int month, int day)
        {
            if (_enrolContentAvailableService.ContentAvailable)
            {
                var childRolls = _enrolContentAvailableService.ChildRolls;
                var child = childRolls.FirstOrDefault(x => x.Key.ChildId == childId)?.Key;
                if (child is null)
                {
                    return;
                }

                var roll = childRolls[child].FirstOrDefault(x => x.RollId == rollId);
                if (roll is null)
                {
                    return;
                }

                // The booking context is shown first, then the calendar for the chosen child, roll
                // and date is shown on top of it.
                await ShowViewModel<CasualBookingContextViewModel, CasualBookingContextViewModel.Parameters>(new CasualBookingContextViewModel.Parameters());
                var calendarParameters = new EnrolTabBarViewModel.CalendarParameters(child, roll, year, month, day);
                await ShowViewModel<EnrolTabBarViewModel, EnrolTabBarViewModel.CalendarParameters>(calendarParameters);
            }
            else
            {
                await _userInteraction.AlertAsync(
                    DrawerViewModelResources.EnrolContentUnavailableAlertMessage,
                    DrawerViewModelResources.EnrolContentUnavailableAlertTitle,
                    "OK"
                );
            }
        }

        /// <summary>
        /// Replaces the root with Home, showing the menu and adding the page to the back stack.
        /// Centres, contacts and the payment or billing listings use the same settings.
        /// </summary>
        private async Task ShowHome(CancellationToken cancellationToken)
        {
            await _navigationService.SetRootAsync<HomeViewModel>(showMenu: true, addToBackStack: true, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// When EnableBookingsForAllParents is off, the bookings entry falls back to casual
        /// bookings. When it is on, the calendar navigation service takes over.
        /// </summary>
        private async Task ShowSessions(CancellationToken cancellationToken)
        {
            if (!_configuration.FeatureToggles.EnableBookingsForAllParents)
            {
                await ShowCasualBookings(cancellationToken);
            }
            else
            {
                await _calendarNavigationService.NavigateToCalendar();
            }
        }

        /// <summary>
        /// Opens the booking context only when enrol content is available; otherwise it shows the
        /// same alert that ShowCasualBookingModal uses.
        /// </summary>
        private async Task ShowCasualBookings(CancellationToken cancellationToken)
        {
            if (_enrolContentAvailableService.ContentAvailable)
            {
                await ShowViewModel<CasualBookingContextViewModel, CasualBookingContextViewModel.Parameters>(new CasualBookingContextViewModel.Parameters());
            }
            else
            {
                await _userInteraction.AlertAsync(
                    DrawerViewModelResources.EnrolContentUnavailableAlertMessage,
                    DrawerViewModelResources.EnrolContentUnavailableAlertTitle,
                    "OK"
                );
            }
        }

        private async Task ShowGetStarted(CancellationToken cancellationToken)
        {
            await ShowViewModel<GetStartedViewModel>();
        }

        private async Task ShowPaymentDetails(CancellationToken cancellationToken)
        {
            // With FilterBillingDetailsByCenter on, the payment-details check is skipped and the
            // billing listing opens directly.
            if (!_configuration.FeatureToggles.FilterBillingDetailsByCenter)
            {
                // A cached negative result is checked again with the service, so payment details
                // added since Initialize are picked up. A positive result is never fetched again.
                // Before Initialize has finished there is no result yet, so it is fetched here.
                if (HasPaymentDetailsResult?.HasPaymentMethodDetails != true)
                {
                    HasPaymentDetailsResult = await _paymentDetailsService.HasPaymentDetailsAsync(CancellationToken.None);
                }

                if (HasPaymentDetailsResult.HasPaymentMethodDetails)
                {
                    await _navigationService.SetRootAsync<PaymentDetailListingViewModel>(showMenu: true, addToBackStack: true, cancellationToken: cancellationToken);
                }
                else
                {
                    // When there are no payment method details, the message that came back from
                    // the service is shown as the alert text.
                    await _userInteraction.AlertAsync(HasPaymentDetailsResult.Message, "Unable to view payment details", "OK");
                }
            }
            else
            {
                await _navigationService.SetRootAsync<BillingDetailListingViewModel>(showMenu: true, addToBackStack: true, cancellationToken: cancellationToken);
            }
        }

        private async Task ShowCentres(CancellationToken cancellationToken)
        {
            // AddCentre = true is passed on to the centre listing.
            await _navigationService.SetRootAsync<CentreDetailListingViewModel, CentreDetailListingParameters>(new CentreDetailListingParameters { AddCentre = true }, showMenu: true, addToBackStack: true, cancellationToken: cancellationToken);
        }

        private async Task ShowContacts(CancellationToken cancellationToken)
        {
            await _navigationService.SetRootAsync<ContactListingViewModel>(showMenu: true, addToBackStack: true, cancellationToken: cancellationToken);
        }

        private async Task ShowSettings(CancellationToken cancellationToken)
        {
            await ShowViewModel<SettingsViewModel>();
        }

        private async Task SignOut(CancellationToken cancellationToken)
        {
            await _authenticationService.SignOut(cancellationToken);
        }

        /// <summary>
        /// This is the only root change here that passes no menu or back-stack arguments, so the
        /// navigation service's defaults apply.
        /// </summary>
        private async Task ShowWelcome(CancellationToken cancellationToken)
        {
            await _navigationService.SetRootAsync<WelcomeViewModel>(cancellationToken: cancellationToken);
        }

        /// <summary>
        /// The three tab commands below ignore their token and differ only in the tab they pass to
        /// ShowObvitroTab.
        /// </summary>
        private async Task ShowDailyJournals(CancellationToken cancellationToken)
        {
            await ShowObvitroTab(ShowObvitroTabPresentationHint.ObvitroTab.DailyJournals);
        }

        private async Task ShowObservations(CancellationToken cancellationToken)
        {
            await ShowObvitroTab(ShowObvitroTabPresentationHint.ObvitroTab.Observations);
        }

        private async Task ShowImages(CancellationToken cancellationToken)
        {
            await ShowObvitroTab(ShowObvitroTabPresentationHint.ObvitroTab.Images);
        }

        /// <summary>
        /// Opens the tab bar view model and then asks it, through a presentation hint, to switch to
        /// showTab. entityId is the journal or observation id from a notification, or null for a
        /// plain menu tap.
        /// </summary>
        private async Task ShowObvitroTab(ShowObvitroTabPresentationHint.ObvitroTab showTab, int? entityId = null)
        {
            if (_obvitroContentAvailableService.ContentAvailable)
            {
                // Captured before the first await, so ViewCreated clearing _isFirstRun afterwards
                // cannot change the decision whether to delay.
                var isFirstRun = _isFirstRun;
                await ShowViewModel<ObvitroTabBarViewModel>();

                if (isFirstRun)
                {
                    //need to delay for this as view model isn't ready to accept presentation hints straight away
                    await Task.Delay(_platformService.ShowViewModelDelay);
                }
                await ChangePresentation(new ShowObvitroTabPresentationHint(showTab, entityId));
            }
            else
            {
                await _userInteraction.AlertAsync(
                    DrawerViewModelResources.ObvitroContentUnavailableAlertMessage,
                    DrawerViewModelResources.ObvitroContentUnavailableAlertTitle,
                    "OK"
                );
            }
        }
    }
}
