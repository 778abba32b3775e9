/*
 * Builds the enrolment screen for one child and roll from three children: a calendar, a colour
 * legend and a selection summary. Prepare with parameters forwards the inherited calendar settings
 * into the calendar, and the child, service and roll names into the selection summary. The
 * parameterless Prepare and Initialize pass straight through to all three children in a fixed
 * order. The nested CalendarParameters constructor derives every setting from a Child and a Roll.
 * It prefers roll-level casual and permanent booking rules over service-level ones when the
 * service allows per-room settings and the roll overrides them.
 */
using System.Threading.Tasks;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Dto;
using NodaTime;
using MvvmCross.Plugin.Messenger;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.Extensions;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    public sealed class EnrolTabBarViewModel : CalendarParametersViewModel<EnrolTabBarViewModel.CalendarParameters>
    {
        /// <summary>
        /// The children are constructed directly rather than navigated to, so their Prepare and
        /// Initialize run only when this view model calls them.
        /// </summary>
        public EnrolTabBarViewModel(IMvxMessenger messenger, Contracts.IRollAvailabilityCacheService rollAvailabilityCacheService)
        {
            CalendarViewModel = new CalendarViewModel(messenger, rollAvailabilityCacheService);
            LegendViewModel = new LegendViewModel();
            SelectionViewModel = new SelectionViewModel();
        }

        public CalendarViewModel CalendarViewModel { get; }

        public LegendViewModel LegendViewModel { get; }

        public SelectionViewModel SelectionViewModel { get; }

        public override void Prepare(CalendarParameters calendarParameters)
        {
            base.Prepare(calendarParameters);
            // A fresh CalendarViewModel.CalendarParameters receives the settings that base.Prepare
            // has just stored, so base.Prepare has to run first.
            var baseCalendarParameters = ApplyBaseCalendarParameters(new CalendarViewModel.CalendarParameters());

            CalendarViewModel.Prepare(baseCalendarParameters);
            SelectionViewModel.Prepare(new SelectionViewModel.Parameters
            {
                ChildName = calendarParameters.ChildName,
                ServiceName = calendarParameters.ServiceName,
                RollName = calendarParameters.RollName
            });
        }

        public override void Prepare()
        {
            CalendarViewModel.Prepare();
            LegendViewModel.Prepare();
            SelectionViewModel.Prepare();
        }

        public override async Task Initialize()
        {
            // The children initialize one after another, each awaited before the next starts.
            await CalendarViewModel.Initialize();
            await LegendViewModel.Initialize();
            await SelectionViewModel.Initialize();
        }

        public sealed class CalendarParameters : BaseCalendarParameters
        {
            public CalendarParameters()
            {
            }

            /// <summary>
            /// The optional date parts become SelectedYear, SelectedMonth and SelectedDay; leaving
            /// them null means no preselected day.
            /// </summary>
            public CalendarParameters(Child child,
                Roll roll,
                int? selectedYear = null,
                int? selectedMonth = null,
                int? selectedDay = null)
            {
                ChildId = child.ChildId;
                ChildName = child.FullName();
                RollId = roll.RollId;
                RollName = roll.Name;
                // The time zone comes from the IoC container's IDateTimeZoneService, guessed from
                // the state in the service's street address; a missing address passes null as the
                // state.
                var dateTimeZoneService = Mvx.IoCProvider.Resolve<Contracts.IDateTimeZoneService>();
                // Roll and Service are cast to ApiRoll and ApiService to reach the booking
                // settings; the cast throws InvalidCastException for any other type.
                var apiRoll = (ApiRoll)roll;
                var apiService = (ApiService)roll.Service;
                ServiceDateTimeZone = dateTimeZoneService.GuessServiceDateTimeZone(apiService.StreetAddress?.State);
                ServiceName = apiService.Name;
                CasualTermsAndConditions = apiService.CasualBookingTermsAndConditions;
                OpenFrom = apiRoll.OpenFrom;
                ShowAvailablePlaces = apiService.ShowAvailablePlaces;
                IsCasualBookingEnabled = apiRoll.IsCasualBookingEnabled;
                PermanentBookingAllowCancellation = apiService.PermanentBookingAllowCancellation;
                PermanentTermsAndConditions = apiService.PermanentBookingTermsAndConditions;
                // Roll-level casual booking rules apply only when the service allows individual
                // room settings and the roll overrides them; otherwise every casual rule comes
                // from the service. A missing roll notice period becomes 0.
                if (apiService.AllowIndividualRoomSettings && apiRoll.OverrideServiceCasualBookingSettings)
                {
                    CasualBookingCancellationNoticePeriod = apiRoll.CasualBookingCancellationNoticePeriod.GetValueOrDefault();
                    TimeRestrictionType = apiRoll.CasualBookingTimeRestrictionType;
                    DisallowedAfterTime = apiRoll.CasualBookingDisallowedAfterTime;
                    DisallowedDaysBefore = apiRoll.CasualBookingDisallowedDaysBefore;
                    DisallowedHoursBefore = apiRoll.CasualBookingDisallowedHoursBefore;
                    DisallowedMinutesBefore = apiRoll.CasualBookingDisallowedMinutesBefore;
                    FutureWeeksLimit = apiRoll.CasualBookingFutureWeeksLimit;
                }
                else
                {
                    CasualBookingCancellationNoticePeriod = apiService.CasualBookingCancellationNoticePeriod;
                    TimeRestrictionType = apiService.CasualBookingTimeRestrictionType;
                    DisallowedAfterTime = apiService.CasualBookingDisallowedAfterTime;
                    DisallowedDaysBefore = apiService.CasualBookingDisallowedDaysBefore;
                    DisallowedHoursBefore = apiService.CasualBookingDisallowedHoursBefore;
                    DisallowedMinutesBefore = apiService.CasualBookingDisallowedMinutesBefore;
                    FutureWeeksLimit = apiService.CasualBookingFutureWeeksLimit;
                }

                // The permanent booking notice period follows the same override rule with its own
                // pair of flags, and a missing roll value becomes 0.
                if (apiService.PermanentBookingAllowIndividualRoomSettings && apiRoll.OverrideServicePermanentBookingSettings)
                {
                    PermanentBookingCancellationNoticePeriod = apiRoll.PermanentBookingCancellationNoticePeriod.GetValueOrDefault();
                }
                else
                {
                    PermanentBookingCancellationNoticePeriod = apiService.PermanentBookingCancellationNoticePeriod;
                }

                SelectedYear = selectedYear;
                SelectedMonth = selectedMonth;
                SelectedDay = selectedDay;
            }
        }
    }
}
