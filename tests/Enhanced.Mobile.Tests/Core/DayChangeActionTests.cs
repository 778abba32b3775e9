/*
 * Checks which change DayViewModel offers when a day is tapped, for each mix of day status, days
 * ahead and used places. Each case prepares a day some days ahead in the service zone and pushes
 * that day's availability through a hand-made cache's RollAvailabilityChanged event. It then
 * executes SelectedCommand and reads the substituted navigation service. The expected result is
 * either exactly one Navigate to ChangeDayStatusViewModel with the expected action and date, or no
 * navigation call at all.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NodaTime;
using NSubstitute;
using Xunit;

namespace Enhanced.Mobile.Tests.Core
{
    public class DayChangeActionTests
    {
        /// <summary>
        /// Minimal IRollAvailabilityCacheService whose only real behaviour is Raise, so the test
        /// decides exactly when the day model hears availability and what it hears. GetAsync and
        /// SetAsync complete at once, and Clear does nothing.
        /// </summary>
        private sealed class AvailabilityCache : IRollAvailabilityCacheService
        {
            public event EventHandler Refreshed;
            public event EventHandler Refreshing;
            public event EventHandler<MvxValueEventArgs<RollAvailabilityChangedEventArgs>> RollAvailabilityChanged;

            public void Raise(RollAvailabilityChangedEventArgs e) => RollAvailabilityChanged?.Invoke(this, new MvxValueEventArgs<RollAvailabilityChangedEventArgs>(e));
            public void Clear(int childId, int rollId) { }
            public Task GetAsync(Task delayTask, int childId, int rollId, DateTimeZone zone, LocalDate start, LocalDate end, CancellationToken token) => Task.CompletedTask;
            public Task SetAsync(int childId, int rollId, DateTimeZone zone, LocalDate date, RollAvailability availability, CancellationToken token) => Task.CompletedTask;
        }

        // Casual bookings are cancelled beyond 7 days' notice, permanent ones beyond 14 when the
        // service allows it; an absent day is rebooked while free places cover its fee type.
        [Theory]
        [InlineData(DayStatus.Available, 1, 0, ChangeAction.Create)]
        [InlineData(DayStatus.CasualBooking, 8, 0, ChangeAction.Cancel)]
        [InlineData(DayStatus.CasualBooking, 7, 0, ChangeAction.Absent)]
        [InlineData(DayStatus.PermanentBooking, 15, 0, ChangeAction.Cancel)]
        [InlineData(DayStatus.PermanentBooking, 14, 0, ChangeAction.Absent)]
        [InlineData(DayStatus.Absence, 3, 1, ChangeAction.Create)]
        [InlineData(DayStatus.Absence, 3, 2, null)]
        [InlineData(DayStatus.Full, 3, 0, null)]
        public void A_tapped_day_offers_the_change_its_status_and_notice_allow(DayStatus status, int daysAhead, int utilised, ChangeAction? expected)
        {
            // The app's own container stays as it is (other tests start the app in this process).
            var navigation = Substitute.For<IMvxNavigationService>();
            if (!Mvx.IoCProvider.CanResolve<IAnalyticsReporter>())
            {
                Mvx.IoCProvider.RegisterSingleton(Substitute.For<IAnalyticsReporter>());
            }
            var zone = DateTimeZoneProviders.Tzdb["Australia/Melbourne"];
            // Today is taken in the same zone given to Prepare as ServiceDateTimeZone, so notice
            // is counted on the service's calendar. With the 7-day casual notice, 8 days ahead
            // gives Cancel and 7 gives Absent, so the boundary day itself is not beyond notice.
            var date = SystemClock.Instance.GetCurrentInstant().InZone(zone).Date.PlusDays(daysAhead);
            var cache = new AvailabilityCache();
            // NavigationService is set on the view model directly, so every navigation it attempts
            // lands on the substitute read below.
            var day = new DayViewModel(Substitute.For<MvvmCross.Plugin.Messenger.IMvxMessenger>(), cache) { NavigationService = navigation };
            day.Prepare(new DayViewModel.CalendarParameters
            {
                ChildId = 1, RollId = 2, ServiceDateTimeZone = zone, Date = date, MonthDate = date,
                IsCasualBookingEnabled = true,
                CasualBookingCancellationNoticePeriod = 7,
                PermanentBookingAllowCancellation = true,
                PermanentBookingCancellationNoticePeriod = 14,
            });

            // Child 1 and roll 2 match those given to Prepare, and the map holds only the test
            // date. PlaceLimit 2 means utilised 1 leaves one free place (Create is offered) and
            // utilised 2 leaves none (nothing is offered). The child's FeeTypeId 5 matches the key
            // of the fee-type dictionary.
            cache.Raise(new RollAvailabilityChangedEventArgs(1, 2, zone, new Dictionary<int, decimal> { [5] = 1m },
                new Dictionary<LocalDate, RollAvailability>
                {
                    [date] = new RollAvailability
                    {
                        PlaceLimit = 2, UtilisedPlaces = utilised,
                        ChildDateValues = new Dictionary<int, ChildDateValue> { [1] = new ChildDateValue { DayStatus = status, FeeTypeId = 5 } }
                    }
                }));
            // The availability is raised before the tap, so the command acts on this day's status
            // and places.
            day.SelectedCommand.Execute(null);

            var shown = navigation.ReceivedCalls();
            // A null expected action means nothing may be offered: a Full day, or an absent day
            // with every place used, must not touch navigation at all.
            if (expected == null)
            {
                Assert.Empty(shown);
                return;
            }

            // Received(1) requires exactly one Navigate call carrying the expected ChangeAction
            // and the tapped date.
            navigation.Received(1).Navigate<ChangeDayStatusViewModel, ChangeDayStatusViewModel.CalendarParameters>(
                Arg.Is<ChangeDayStatusViewModel.CalendarParameters>(p => p.ChangeAction == expected && p.Date == date),
                Arg.Any<IMvxBundle>(), Arg.Any<CancellationToken>());
        }
    }
}
