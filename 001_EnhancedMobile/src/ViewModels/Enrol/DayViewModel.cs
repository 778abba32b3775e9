/*
 * Drives one calendar cell for a child's enrolment in a roll. It keeps the cell's date and the
 * displayed month, and each Tick recomputes its status colour, opacity and today flag. Prepare
 * stores the dates and weakly subscribes to the roll availability cache's RollAvailabilityChanged
 * event. Each matching event stores the day's availability, the fee utilisations and the child's
 * value for that date, then runs TickCommand. Selecting the cell works out whether a booking can
 * be created, cancelled or marked absent, and navigates to ChangeDayStatusViewModel with that
 * action. When an event arrives for a preselected year, month and day, selection runs
 * automatically once and the preselection is cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.Models;
using NodaTime;
using Xamarin.Forms;
using Colors = Enhanced.Mobile.Infrastructure.Colors;
using IRollAvailabilityCacheService = Enhanced.Mobile.Contracts.IRollAvailabilityCacheService;
using LocalDate = NodaTime.LocalDate;
using LocalDateTime = NodaTime.LocalDateTime;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Base;
using MvvmCross.WeakSubscription;
using MvvmCross.Binding;
using MvvmCross.Binding.Extensions;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    /// <summary>
    /// ChildId, RollId, the booking rule settings and the Selected* values used here are inherited
    /// members, not declared in this class.
    /// </summary>
    public sealed class DayViewModel : CalendarParametersViewModel<DayViewModel.CalendarParameters>
    {
        private readonly IMvxMessenger _messenger;
        private readonly IRollAvailabilityCacheService _rollAvailabilityCacheService;
        /// <summary>
        /// Created by WeakSubscribe in Prepare and disposed in ViewDestroy; the weak subscription
        /// keeps the cache service's event from holding this cell alive.
        /// </summary>
        private IDisposable _rollAvailabilityCacheServiceSubscription;
        /// <summary>
        /// The three snapshot fields stay null until the first matching RollAvailabilityChanged
        /// event, and GetDayStatus reports NotAvailable until all three are set.
        /// </summary>
        private ChildDateValue _childDateValue;
        /// <summary>
        /// Keyed by fee type id; GetChangeAction looks up the child's fee type here to see whether
        /// the remaining places cover it.
        /// </summary>
        private IReadOnlyDictionary<int, decimal> _feeUtilisations;
        private RollAvailability _rollAvailability;
        /// <summary>
        /// PlaceLimit minus UtilisedPlaces, recomputed on each matching availability event; for
        /// example, a limit of 20 with 18 used gives 2.
        /// </summary>
        private decimal _availablePlaces;

        public DayViewModel(IMvxMessenger messenger, IRollAvailabilityCacheService rollAvailabilityCacheService)
        {
            _messenger = messenger;
            _rollAvailabilityCacheService = rollAvailabilityCacheService;
            SelectedCommand = new AsyncDelegateCommand(Selected);
            TickCommand = new DelegateCommand<ZonedDateTime>(Tick);
        }

        public LocalDate Date { get; private set; }

        public bool IsToday { get; private set; }

        /// <summary>
        /// The month the calendar page shows; leading or trailing cells from neighbouring months
        /// have a Date outside it, and GetEnabled disables them.
        /// </summary>
        private LocalDate MonthDate { get; set; }

        public ICommand TickCommand { get; }

        public Color BackgroundColor { get; private set; }

        public float Opacity { get; private set; }

        public ICommand SelectedCommand { get; }

        /// <summary>
        /// Runs when the cell is tapped, or from OnRollAvailabilityChanged for a preselected date;
        /// if a preselection exists, HandleChangeDayMessage is published before the enabled check,
        /// so it goes out even when the cell turns out to be disabled.
        /// </summary>
        private async Task Selected(CancellationToken cancellationToken)
        {
            if (SelectedYear.HasValue
                && SelectedMonth.HasValue
                && SelectedDay.HasValue)
            {
                _messenger.Publish(new HandleChangeDayMessage(this, MonthDate));
            }

            // Enablement and status are judged against the service-zone time returned by
            // GetServiceZonedDateTime; a disabled cell, or a status with no allowed action, ends
            // here without navigating.
            var serviceZonedDateTime = GetServiceZonedDateTime();

            if (!GetEnabled(serviceZonedDateTime))
                return;

            var dayStatus = GetDayStatus(serviceZonedDateTime);

            var changeAction = GetChangeAction(dayStatus, serviceZonedDateTime);

            if (!changeAction.HasValue)
                return;

            // Note and AvailablePlaces come from the last matching availability event;
            // IsPermanentBooking is true only for the PermanentBooking status.
            var calendarParameters = new ChangeDayStatusViewModel.CalendarParameters
            {
                ChangeAction = changeAction.Value,
                Date = Date,
                Note = _rollAvailability.Note,
                AvailablePlaces = _availablePlaces,
                IsPermanentBooking = dayStatus == DayStatus.PermanentBooking
            };

            // The parameters pass through ApplyBaseCalendarParameters so the inherited calendar
            // settings travel with them to the next view model.
            var baseCalendarParameters = ApplyBaseCalendarParameters(calendarParameters);

            await this.ShowViewModel<ChangeDayStatusViewModel, ChangeDayStatusViewModel.CalendarParameters>(baseCalendarParameters);
        }

        /// <summary>
        /// Maps a status to the action offered, with null meaning no action. requestedDaysBefore is
        /// the whole-day gap from the service's today to Date; for example, today the 3rd and Date
        /// the 10th gives 7.
        /// </summary>
        private ChangeAction? GetChangeAction(DayStatus dayStatus, ZonedDateTime serviceZonedDateTime)
        {
            var requestedDaysBefore = Period.Between(serviceZonedDateTime.Date, Date, PeriodUnits.Days).Days;

            switch (dayStatus)
            {
                // With cancellation allowed and a notice period of 5, a booking 7 days away can be
                // cancelled, but one exactly 5 days away can only be marked absent, because the
                // comparison is strictly greater.
                case DayStatus.PermanentBooking:
                    return PermanentBookingAllowCancellation && requestedDaysBefore > PermanentBookingCancellationNoticePeriod
                        ? ChangeAction.Cancel
                        : ChangeAction.Absent;
                case DayStatus.CasualBooking:
                    return requestedDaysBefore > CasualBookingCancellationNoticePeriod
                        ? ChangeAction.Cancel
                        : ChangeAction.Absent;
                // An absent day can be rebooked only when casual booking is on and the child has a
                // fee type, with FeeTypeId preferred over CasualFeeTypeId; the places left must
                // also cover that fee type's utilisation, so 1 place left against a utilisation of
                // 1 gives 0 and passes.
                case DayStatus.Absence:
                    var feeTypeId = _childDateValue.FeeTypeId ?? _childDateValue.CasualFeeTypeId;
                    if (IsCasualBookingEnabled && feeTypeId.HasValue)
                    {
                        var feeTypeUtilisation = _feeUtilisations[feeTypeId.Value];
                        if (_availablePlaces - feeTypeUtilisation >= 0)
                            return ChangeAction.Create;
                    }

                    // Reaching here returns null, as do NotAvailable, Full and any other status.
                    break;
                case DayStatus.Available:
                    return ChangeAction.Create;
            }

            return null;
        }

        /// <summary>
        /// Runs through TickCommand, for example from OnRollAvailabilityChanged. The three
        /// properties have private auto-setters with no notification, so the explicit
        /// RaisePropertyChanged calls are what refresh bindings.
        /// </summary>
        private void Tick(ZonedDateTime serviceZonedDateTime)
        {
            IsToday = serviceZonedDateTime.Date == Date;
            Opacity = GetEnabled(serviceZonedDateTime) ? 1f : 0.5f;
            var dayStatus = GetDayStatus(serviceZonedDateTime);
            // Looks up the colour for the status; the table holds the six DayStatus values listed
            // at its declaration.
            BackgroundColor = BackgroundColors[dayStatus];
            RaisePropertyChanged(() => IsToday);
            RaisePropertyChanged(() => Opacity);
            RaisePropertyChanged(() => BackgroundColor);
        }

        /// <summary>
        /// When all availability data is loaded and casual booking is on, the raw status is shown
        /// for dates up to FutureWeeksLimit weeks after the service's today, or 52 weeks when
        /// unset; a limit of 4 counted from the 1st reaches through the 29th.
        /// </summary>
        private DayStatus GetDayStatus(ZonedDateTime serviceZonedDateTime)
        {
            var hasSessionStatus = _feeUtilisations != null && _rollAvailability != null && _childDateValue != null;
            if (hasSessionStatus && IsCasualBookingEnabled)
            {
                var futureWeeksLimit = FutureWeeksLimit ?? 52;
                var futureDatesLimit = serviceZonedDateTime.Date.PlusDays(7 * futureWeeksLimit);
                if (Date <= futureDatesLimit)
                {
                    return _childDateValue.DayStatus;
                }
            }

            // Otherwise only existing permanent bookings and absences keep their status; casual
            // bookings, available and full days all display as NotAvailable, and any other value
            // throws.
            if (hasSessionStatus)
            {
                switch (_childDateValue.DayStatus)
                {
                    case DayStatus.PermanentBooking:
                        return DayStatus.PermanentBooking;
                    case DayStatus.Absence:
                        return DayStatus.Absence;
                    case DayStatus.CasualBooking:
                    case DayStatus.NotAvailable:
                    case DayStatus.Available:
                    case DayStatus.Full:
                        return DayStatus.NotAvailable;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(DayStatus));
                }
            }

            // With no availability data yet, the cell shows NotAvailable.
            return DayStatus.NotAvailable;
        }

        /// <summary>
        /// A cell is enabled only inside the displayed month, and only when it already holds a
        /// casual or permanent booking or a new session may still be booked; Tick maps this to
        /// opacity 1 or 0.5, and Selected uses it as a gate.
        /// </summary>
        private bool GetEnabled(ZonedDateTime serviceZonedDateTime)
        {
            return Date.Month == MonthDate.Month
                   && Date.Year == MonthDate.Year
                   && (UserHasSessionBooked(serviceZonedDateTime) || GetNewSessionAllowed(serviceZonedDateTime));
        }

        private bool UserHasSessionBooked(ZonedDateTime serviceZonedDateTime)
        {
            var dayStatus = GetDayStatus(serviceZonedDateTime);
            return dayStatus == DayStatus.CasualBooking ||
                   dayStatus == DayStatus.PermanentBooking;
        }

        private bool GetNewSessionAllowed(ZonedDateTime serviceZonedDateTime)
        {
            // Midnight of Date in the service zone; InZoneLeniently resolves a skipped or
            // ambiguous local midnight instead of throwing.
            var baseDate = new LocalDateTime(Date.Year, Date.Month, Date.Day, 0, 0)
                .InZoneLeniently(serviceZonedDateTime.Zone);
            switch (TimeRestrictionType)
            {
                // Booking closes a set time before the session opens: OpenFrom 07:00 with 2 h 30
                // min disallowed gives a cut-off of 04:30 that day. Booking stays allowed while
                // the cut-off is at or after the current service time, and without OpenFrom there
                // is no limit.
                case CasualBookingTimeRestrictionType.DisallowBookingHoursBeforeSessionTime:
                    if (OpenFrom == null)
                        return true;
                    var hoursMinutes = new TimeSpan(
                        DisallowedHoursBefore.GetValueOrDefault(),
                        DisallowedMinutesBefore.GetValueOrDefault(),
                        0);
                    var availableDateTime = baseDate
                        .Plus(Duration.FromTimeSpan(OpenFrom.Value))
                        .Minus(Duration.FromTimeSpan(hoursMinutes));
                    // The cut-off is rebuilt from its local fields, which drops seconds, and
                    // re-zoned leniently; Comparer.Local compares wall-clock date and time rather
                    // than instants.
                    var availableLocalDateTime = new LocalDateTime(
                        availableDateTime.Year,
                        availableDateTime.Month,
                        availableDateTime.Day,
                        availableDateTime.Hour,
                        availableDateTime.Minute);
                    var availableZonedDateTime = availableLocalDateTime.InZoneLeniently(serviceZonedDateTime.Zone);
                    return ZonedDateTime.Comparer.Local.Compare(availableZonedDateTime, serviceZonedDateTime) >= 0;
                // Booking closes at DisallowedAfterTime on the day DisallowedDaysBefore days
                // before the session, or on the session day when unset; 1 day and 18:00 for a
                // session on the 10th closes at 18:00 on the 9th.
                case CasualBookingTimeRestrictionType.DisallowBookingOnOrBeforeSessionDay:
                    if (DisallowedAfterTime == null)
                        return true;
                    var timeSpan = DisallowedAfterTime.Value;
                    var daysBefore = DisallowedDaysBefore.GetValueOrDefault();
                    var date = baseDate.Date.PlusDays(-daysBefore);
                    var localDateTime = new LocalDateTime(date.Year, date.Month, date.Day, timeSpan.Hours, timeSpan.Minutes);
                    var zonedDateTime = localDateTime.InZoneLeniently(serviceZonedDateTime.Zone);
                    return ZonedDateTime.Comparer.Local.Compare(zonedDateTime, serviceZonedDateTime) >= 0;
                // Any other restriction type only forbids dates before the service's current date.
                default:
                    return Date >= serviceZonedDateTime.Date;
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposes the subscription created in Prepare, so this relies on Prepare having run
            // first.
            _rollAvailabilityCacheServiceSubscription.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Date and MonthDate are set before subscribing, because the event handler filters on Date
        /// and compares MonthDate.
        /// </summary>
        public override void Prepare(CalendarParameters calendarParameters)
        {
            base.Prepare(calendarParameters);
            Date = calendarParameters.Date;
            MonthDate = calendarParameters.MonthDate;
            // The event is found by name through reflection on the service's runtime type and
            // attached with MvvmCross WeakSubscribe, which delivers the args wrapped in
            // MvxValueEventArgs.
            _rollAvailabilityCacheServiceSubscription = _rollAvailabilityCacheService.GetType()
                .GetEvent(nameof(_rollAvailabilityCacheService.RollAvailabilityChanged))
                .WeakSubscribe<Contracts.RollAvailabilityChangedEventArgs>(_rollAvailabilityCacheService, OnRollAvailabilityChanged);
        }

        private void OnRollAvailabilityChanged(object sender, MvxValueEventArgs<Contracts.RollAvailabilityChangedEventArgs> eventArgs)
        {
            var rollAvailabilityChanged = eventArgs.Value;
            // These events could be coming from a different day
            if (rollAvailabilityChanged.ChildId != ChildId
                || rollAvailabilityChanged.RollId != RollId
                || !rollAvailabilityChanged.RollAvailabilities.TryGetValue(Date, out var rollAvailability)
                || !rollAvailability.ChildDateValues.TryGetValue(ChildId, out var childDateValue))
            {
                return;
            }

            // The snapshot is stored before TickCommand runs, because Tick and GetDayStatus read
            // these fields.
            _feeUtilisations = rollAvailabilityChanged.FeeUtilisations;
            _rollAvailability = rollAvailability;
            _childDateValue = childDateValue;
            _availablePlaces = _rollAvailability.PlaceLimit - _rollAvailability.UtilisedPlaces;
            // Tick receives the service time carried by the event rather than a locally read
            // clock.
            TickCommand.Execute(rollAvailabilityChanged.ServiceZonedDateTime);

            // A preselected date opens this cell's change page once its data has arrived.
            // Requiring MonthDate to match as well stops an overflow cell with the same date on a
            // neighbouring month's page from firing. The Selected* values are cleared afterwards
            // so later events do not reopen it.
            if (SelectedYear.HasValue
                && SelectedMonth.HasValue
                && SelectedDay.HasValue
                && Date.Year == SelectedYear.Value
                && Date.Month == SelectedMonth.Value
                && Date.Day == SelectedDay.Value
                && MonthDate.Year == SelectedYear.Value
                && MonthDate.Month == SelectedMonth.Value)
            {
                SelectedCommand.Execute(null);
                SelectedYear = null;
                SelectedMonth = null;
                SelectedDay = null;
            }
        }

        /// <summary>
        /// Per-cell parameters: the cell's own date and the month page it sits on.
        /// </summary>
        public sealed class CalendarParameters : BaseCalendarParameters
        {
            public LocalDate Date { get; set; }
            public LocalDate MonthDate { get; set; }
        }

        /// <summary>
        /// Background colour per status, drawn from the same Colors entries the legend uses.
        /// </summary>
        private static readonly IDictionary<DayStatus, Color> BackgroundColors = new Dictionary<DayStatus, Color>
        {
            {DayStatus.PermanentBooking, Colors.PermanentBooking},
            {DayStatus.CasualBooking, Colors.CasualBooking},
            {DayStatus.Absence, Colors.Absent},
            {DayStatus.Available, Colors.Available},
            {DayStatus.Full, Colors.Full},
            {DayStatus.NotAvailable, Colors.NotAvailable}
        };
    }
}
