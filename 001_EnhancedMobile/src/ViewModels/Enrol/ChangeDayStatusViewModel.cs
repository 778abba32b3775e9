/*
 * Shows a modal that confirms one change to a child's roll on one date, either marking absent,
 * cancelling or creating a booking, and sends it to the server. Prepare copies the navigation
 * parameters into properties, and Initialize builds tables of details, terms, the action button
 * and a close button. ChangeAsync posts a single roll entry change, stores the returned
 * availability in the cache, then shows an alert and closes the modal. On failure it reports a
 * lost connection, reports a taken booking, or refreshes cached availability and rethrows. The
 * alert flag, title and message go into the saved bundle, and Initialize uses them to decide
 * whether to show the pending alert again.
 */
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Attributes;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Resources;
using Enhanced.Mobile.Resources.Enrol;
using MvvmCross.Plugin.Network.Reachability;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    [ModalViewModel]
    public sealed class ChangeDayStatusViewModel : CalendarParametersViewModel<ChangeDayStatusViewModel.CalendarParameters>
    {
        /// <summary>
        /// Carries the chosen action, date, note, fractional place count and booking type into
        /// Prepare.
        /// </summary>
        public sealed class CalendarParameters: BaseCalendarParameters
        {
            public ChangeAction ChangeAction { get; set; }
            public LocalDate Date { get; set; }
            public string Note { get; set; }
            public decimal AvailablePlaces { get; set; }
            public bool IsPermanentBooking { get; set; }
        }

        private readonly IAuthenticationService _authenticationService;
        private readonly IEndpointService _endpointService;
        private readonly IExceptionService _exceptionService;
        private readonly IHttpService _httpService;
        private readonly IMvxReachability _reachability;
        private readonly IRollAvailabilityCacheService _rollAvailabilityCacheService;
        private readonly IUserInteraction _userInteraction;

        /// <summary>
        /// Bundle keys under which SaveStateToBundle writes the alert state and ReloadFromBundle
        /// reads it back.
        /// </summary>
        private const string IsNotYetShowingMessageKey = "IsNotYetShowingMessageKey";

        private const string AlertTitleKey = "AlertTitleKey";

        private const string AlertMessageKey = "AlertMessageKey";

        public ChangeDayStatusViewModel(
            IAuthenticationService authenticationService,
            IEndpointService endpointService,
            IExceptionService exceptionService,
            IHttpService httpService,
            IMvxReachability mvxReachability,
            IRollAvailabilityCacheService rollAvailabilityCacheService,
            IUserInteraction userInteraction)
        {
            _authenticationService = authenticationService;
            _endpointService = endpointService;
            _exceptionService = exceptionService;
            _httpService = httpService;
            _reachability = mvxReachability;
            _rollAvailabilityCacheService = rollAvailabilityCacheService;
            _userInteraction = userInteraction;

            CloseCommand = new AsyncDelegateCommand(Close);
            ChangeCommand = new AsyncDelegateCommand(ChangeAsync);
        }

        /// <summary>
        /// Each of these tables is indexed directly by ChangeAction, so a missing action throws
        /// KeyNotFoundException; every action used needs an entry in all four tables.
        /// </summary>
        private static readonly IDictionary<ChangeAction, Color> BackgroundColors = new Dictionary<ChangeAction, Color>
        {
            [ChangeAction.Absent] = Colors.Primary,
            [ChangeAction.Cancel] = Colors.Primary,
            [ChangeAction.Create] = Colors.Primary,
        };

        /// <summary>
        /// Cancel maps to a null fee variant, which is sent as such in the roll entry change.
        /// </summary>
        private static readonly IDictionary<ChangeAction, FeeVariant?> FeeVariants = new Dictionary<ChangeAction, FeeVariant?>
        {
            [ChangeAction.Absent] = FeeVariant.StdAbs,
            [ChangeAction.Cancel] = null,
            [ChangeAction.Create] = FeeVariant.Normal,
        };

        private static readonly IDictionary<ChangeAction, string> Texts = new Dictionary<ChangeAction, string>
        {
            [ChangeAction.Absent] = ChangeDayStatusViewModelResources.AbsentChangeActionText,
            [ChangeAction.Cancel] = ChangeDayStatusViewModelResources.CancelChangeActionText,
            [ChangeAction.Create] = ChangeDayStatusViewModelResources.CreateChangeActionText,
        };

        private ChangeAction _changeAction;

        private ChangeAction ChangeAction
        {
            get => _changeAction;
            set
            {
                if (_changeAction == value)
                    return;

                _changeAction = value;
                RaisePropertyChanged(() => ChangeAction);
            }
        }

        private LocalDate _date;

        private LocalDate Date
        {
            get => _date;
            set
            {
                if (_date == value)
                    return;

                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        private string _note;

        private string Note
        {
            get => _note;
            set
            {
                if (string.Equals(_note, value, StringComparison.Ordinal))
                    return;

                _note = value;
                RaisePropertyChanged(() => Note);
            }
        }

        /// <summary>
        /// Holds a whole number because Prepare rounds the decimal parameter up.
        /// </summary>
        private int _availablePlaces;

        private int AvailablePlaces
        {
            get => _availablePlaces;
            set
            {
                if (_availablePlaces == value)
                    return;

                _availablePlaces = value;
                RaisePropertyChanged(() => AvailablePlaces);
            }
        }

        private bool _isPermanentBooking;

        private bool IsPermanentBooking
        {
            get => _isPermanentBooking;
            set
            {
                if (_isPermanentBooking == value)
                    return;

                _isPermanentBooking = value;
                RaisePropertyChanged(() => IsPermanentBooking);
            }
        }

        private static readonly IDictionary<ChangeAction, string> AlertMessages = new Dictionary<ChangeAction, string>
        {
            [ChangeAction.Absent] = ChangeDayStatusViewModelResources.AbsentChangeActionAlertMessage,
            [ChangeAction.Cancel] = ChangeDayStatusViewModelResources.CancelChangeActionAlertMessage,
            [ChangeAction.Create] = ChangeDayStatusViewModelResources.CreateChangeActionAlertMessage,
        };

        private ICommand CloseCommand { get; }

        /// <summary>
        /// Set to true once a change request starts and to false when its outcome is shown; while
        /// it is true, Initialize does not show the stored alert.
        /// </summary>
        private bool _isNotYetShowingMessage;

        /// <summary>
        /// An empty or whitespace title makes ShowAlert do nothing, so clearing it suppresses the
        /// alert and the close that follows it.
        /// </summary>
        private string _alertTitle;

        private string _alertMessage;

        private ICommand ChangeCommand { get; }

        private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

        public ObservableCollection<TableSectionViewModel> TableSectionViewModels
        {
            get => _tableSectionViewModels;
            private set
            {
                if (Equals(_tableSectionViewModels, value))
                    return;

                _tableSectionViewModels = value;
                RaisePropertyChanged(() => TableSectionViewModels);
            }
        }

        public override async Task Initialize()
        {
            // Reads IsPermanentBooking and ChangeAction, so Prepare must have run before
            // Initialize.
            var termsAndConditionsTableRowViewModel = new TableHtmlTextRowViewModel { Text = IsPermanentBooking ? PermanentTermsAndConditions : CasualTermsAndConditions };

            var changeTableCommandRowViewModel = new TableCommandRowViewModel
            {
                BackgroundColor = BackgroundColors[ChangeAction],
                TextColor = Color.White,
                Text = Texts[ChangeAction],
                SelectedCommand = ChangeCommand,
            };

            var closeTableCommandRowViewModel = new TableCommandRowViewModel
            {
                Text = "Close",
                SelectedCommand = CloseCommand,
            };

            // Sections appear in this order: details, terms, the action button, then the close
            // button.
            TableSectionViewModels = new ObservableCollection<TableSectionViewModel>
            {
                new TableSectionViewModel(GetSelectionTableRowViewModels()),
                new TableSectionViewModel(termsAndConditionsTableRowViewModel) { Title = "Terms & Conditions" },
                new TableSectionViewModel(changeTableCommandRowViewModel),
                new TableSectionViewModel(closeTableCommandRowViewModel),
            };

            // A pending message whose request has finished is shown again, which also closes the
            // modal; otherwise the flag is cleared, so a later Initialize with a pending message
            // will show it.
            if (HasMessageToShow && !_isNotYetShowingMessage)
            {
                await ShowAlert();
            }
            else
            {
                _isNotYetShowingMessage = false;
            }
        }

        public override void ViewCreated()
        {
            // Blocks until the hint is applied, giving the modal the background colour of the
            // current action.
            ChangePresentation(
                new ChangeModalPresentationPresentationHint
                {
                    BackgroundColor = BackgroundColors[ChangeAction],
                }).GetAwaiter().GetResult();
        }

        private IEnumerable<TableRowViewModel> GetSelectionTableRowViewModels()
        {
            yield return new TableValue1RowViewModel { Text = "Child", Value = ChildName };
            yield return new TableValue1RowViewModel { Text = "Service", Value = ServiceName };
            yield return new TableValue1RowViewModel { Text = "Roll", Value = RollName };

            // Available places are shown only when creating a booking, and only when
            // ShowAvailablePlaces allows it.
            if (ShowAvailablePlaces && ChangeAction == ChangeAction.Create)
            {
                yield return new TableValue1RowViewModel { Text = "Available Places", Value = AvailablePlaces.ToString(CultureInfo.InvariantCulture) };
            }

            // Notes that are empty or only whitespace get no row.
            if (!string.IsNullOrWhiteSpace(Note))
            {
                yield return new TableTextRowViewModel { Text = Note};
            }
        }

        private async Task ChangeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await ChangeInternalAsync(cancellationToken);
            }
            catch
            {
                // Every exception from the change lands here, cancellation included. When the web
                // host is unreachable, the title is cleared so no success alert follows, and only
                // the connection alert is shown.
                if (!_reachability.IsHostReachable(_endpointService.WebUIUri.AbsoluteUri))
                {
                    _alertTitle = string.Empty;
                    await _userInteraction.AlertAsync(AsyncDelegateCommandResources.InternetConnectionError, AsyncDelegateCommandResources.HandleExceptionAlertTitle, "OK");
                }
                else
                {
                    // A failed create with a year, month and day selected is reported as an
                    // already-taken booking. Availability is refreshed first, and the alert closes
                    // the modal; the exception is not rethrown.
                    if (ChangeAction == ChangeAction.Create && SelectedYear != null && SelectedMonth != null && SelectedDay != null)
                    {
                        // Refresh the roll availability, so that the calendar availability is updated.
                        await RefreshRollAvailability();

                        _alertTitle = ChangeDayStatusViewModelResources.BookingAlreadyTakenTitle;
                        _alertMessage = ChangeDayStatusViewModelResources.BookingAlreadyTakenMessage;
                        _isNotYetShowingMessage = false;
                        await ShowAlert();
                    }
                    else
                    {
                        // Other failures refresh availability unless the request was cancelled,
                        // then rethrow so the command receives the original exception.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // Refresh the roll availability, so that the calendar availability is updated.
                            await RefreshRollAvailability();
                        }

                        throw;
                    }
                }
            }
        }

        private async Task ChangeInternalAsync(CancellationToken cancellationToken)
        {
            // Started before the post and awaited with it in WhenAll, so the change takes at least
            // one second even when the server answers sooner.
            var delayTask = Task.Delay(1000, cancellationToken);

            // Builds the request address relative to the web UI base address.
            var uri = new Uri(_endpointService.WebUIUri, "api/RollEntries/TryRollEntryChanges");

            var items = new[]
            {
                new RollEntryChange
                {
                    ChildId = ChildId,
                    Date = DateTimeZone.Utc.AtStartOfDay(Date).ToDateTimeOffset(),
                    RollId = RollId,
                    FeeVariant = FeeVariants[ChangeAction],
                },
            };

            // These are set before the post, so a bundle saved during the request already holds
            // the message with the not-yet-showing flag true.
            HasMessageToShow = true;
            _isNotYetShowingMessage = true;
            _alertTitle = ChangeDayStatusViewModelResources.AlertTitle;
            _alertMessage = AlertMessages[ChangeAction];

            var postTask = _httpService.PostJsonAsync(uri.ToString(), items, true, cancellationToken);
            await Task.WhenAll(delayTask, postTask);

            var jsonText = await postTask;
            // Single throws unless exactly one result comes back, and a false Result becomes
            // InvalidOperationException; both are handled in ChangeAsync's catch.
            var result = JsonConvert.DeserializeObject<RollEntryChangeResult[]>(jsonText).Single();
            if (!result.Result)
                throw new InvalidOperationException();

            // Caches availability under the ids and date the server returned, in the service's
            // time zone.
            await _rollAvailabilityCacheService.SetAsync(result.ChildId, result.RollId, ServiceDateTimeZone, result.Date.Date, result.RollAvailability, cancellationToken);

            _isNotYetShowingMessage = false;
            await ShowAlert();
        }

        private async Task ShowAlert()
        {
            // With no title there is no alert and the modal stays open.
            if (string.IsNullOrWhiteSpace(_alertTitle))
                return;

            await _userInteraction.AlertAsync(_alertMessage, _alertTitle, "OK");
            // Closes the modal only after the user dismisses the alert.
            CloseCommand.Execute(null);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Stores the flag as "True" or "False", which ReloadFromBundle reads back with
            // bool.Parse; reloading expects all three keys to be present.
            bundle.Data[IsNotYetShowingMessageKey] = _isNotYetShowingMessage.ToString();
            bundle.Data[AlertTitleKey] = _alertTitle;
            bundle.Data[AlertMessageKey] = _alertMessage;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _isNotYetShowingMessage = bool.Parse(state.Data[IsNotYetShowingMessageKey]);
            _alertTitle = state.Data[AlertTitleKey];
            _alertMessage = state.Data[AlertMessageKey];
        }

        private async Task RefreshRollAvailability()
        {
            try
            {
                await _authenticationService.ExecuteWithCancellationTokenAsync(async cancellationToken =>
                {
                    // A zero delay completes at once, so the fetch below is not held back.
                    var refreshingTask = Task.Delay(0, cancellationToken);

                    // Covers six week rows, from the Sunday week start of the month's first day
                    // through the Saturday week end five weeks later, so the whole month grid is
                    // refetched.
                    var weekStart = Date.GetMonthStart().GetWeekStart(IsoDayOfWeek.Sunday);
                    var weekEnd = weekStart.PlusWeeks(5).GetWeekEnd(IsoDayOfWeek.Saturday);
                    // Cached days are never fetched again, so they are dropped first.
                    _rollAvailabilityCacheService.Clear(ChildId, RollId);
                    await _rollAvailabilityCacheService.GetAsync(refreshingTask, ChildId, RollId, ServiceDateTimeZone, weekStart, weekEnd, cancellationToken);
                });
            }
            catch (Exception ex)
            {
                // Errors are passed to the exception service rather than thrown, so a failed
                // refresh does not replace the exception ChangeAsync rethrows.
                await _exceptionService.HandleExceptionAsync(ex);
            }
        }

        private async Task Close(CancellationToken cancellationToken)
        {
            await ChangePresentation(new MvxClosePresentationHint(this));
        }

        public override void Prepare(CalendarParameters calendarParameters)
        {
            base.Prepare(calendarParameters);

            ChangeAction = calendarParameters.ChangeAction;
            Date = calendarParameters.Date;
            Note = calendarParameters.Note;
            // Rounds up, so 2.25 places becomes 3 and 3.0 stays 3.
            AvailablePlaces = (int) Math.Ceiling(calendarParameters.AvailablePlaces);
            IsPermanentBooking = calendarParameters.IsPermanentBooking;

            // The title uses the day name, day number, full month and year in the current culture.
            NavigationItemTitle = Date.ToString("dddd, d MMMM yyyy", CultureInfo.CurrentCulture);
        }
    }
}
