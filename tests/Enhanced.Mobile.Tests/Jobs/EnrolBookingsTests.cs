/*
 * Runs the casual-booking screens end to end against the test app's in-memory store. Each UI test
 * signs in, turns the all-parents bookings toggle off, taps Bookings on home, picks the child's
 * room row and gets back the month calendar control. Helpers then swipe to a date's month, find
 * that day's cell, wait for its background colour, and open the change screen to pick an action
 * and confirm it through the success alert. Store entries are read and changed only while holding
 * Store.Gate. The theory test skips the UI and feeds a DayViewModel from a stub availability
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Android.Views.Enrol;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Resources.Enrol;
using Enhanced.Mobile.Tests.Android;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross;
using NodaTime;
using Xamarin.Forms.Platform.Android;
using Xunit;
using CalendarControl = Enhanced.Mobile.Android.Controls.Calendar.CalendarView;
using Colors = Enhanced.Mobile.Infrastructure.Colors;
using DayView = Enhanced.Mobile.Android.Controls.Calendar.DayView;
using Fragment = Android.Support.V4.App.Fragment;
using MonthView = Enhanced.Mobile.Android.Controls.Calendar.MonthView;

namespace Enhanced.Mobile.Tests.Jobs
{
    /// <summary>
    /// Casual bookings (Enrol): Home's Bookings with EnableBookingsForAllParents off opens the
    /// rooms list, a room its month calendar, a day the change screen.
    /// </summary>
    public class EnrolBookingsTests : IDisposable
    {
        /// <summary>
        /// Child and roll ids used both to match store entries in Entry and to prepare the day view
        /// model in the theory.
        /// </summary>
        private const int Olivia = 1, Possums = 11;
        /// <summary>
        /// Dates are taken in the service's zone, so "today" is the same local date the app
        /// computes, even when the UTC date differs.
        /// </summary>
        private static readonly DateTimeZone Melbourne = DateTimeZoneProviders.Tzdb["Australia/Melbourne"];

        /// <summary>
        /// Resolved from the MvvmCross container on every use, so it reaches the configuration
        /// registered by the current app instance.
        /// </summary>
        private static FeatureToggles Toggles => Mvx.IoCProvider.Resolve<IConfiguration>().FeatureToggles;

        /// <summary>
        /// xUnit calls Dispose after each test. OpenOliviasPossums sets the toggle to false, so it
        /// is put back to true here to keep other tests sharing the container from seeing it off.
        /// </summary>
        public void Dispose()
        {
            // Skips the reset when no container exists or it holds no configuration, as in the
            // theory test, which never signs in.
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.CanResolve<IConfiguration>())
            {
                Toggles.EnableBookingsForAllParents = true;
            }
        }

        [Fact]
        public void A_parent_books_marks_absent_and_cancels_in_a_rooms_month_and_is_refused_on_a_day_that_filled()
        {
            var calendar = OpenOliviasPossums();
            // Takes the current instant in the service zone and keeps only its local date.
            var today = NodaTime.SystemClock.Instance.GetCurrentInstant().InZone(Melbourne).Date;
            // IsoDayOfWeek runs from Monday = 1 to Sunday = 7, so PlusDays(1 - day) gives this
            // week's Monday. For a Wednesday (3) that is PlusDays(-2); for a Sunday (7) it is
            // PlusDays(-6). PlusWeeks(1) then moves on to next week's Monday, which is 1 to 7 days
            // ahead of today.
            var monday = today.PlusDays(1 - (int)today.DayOfWeek).PlusWeeks(1);

            // The seeded week: absent Monday, casual Tuesday, Thursday full.
            WaitForColour(calendar, monday, Colors.Absent);
            // ShowDay only swipes forward, so the dates are visited in calendar order.
            WaitForColour(calendar, monday.PlusDays(1), Colors.CasualBooking);
            WaitForColour(calendar, monday.PlusDays(3), Colors.Full);
            WaitForColour(calendar, monday.PlusDays(4), Colors.Available);

            // Book an available Friday; it then offers cancelling (beyond the 2 days' notice).
            var friday = monday.PlusDays(11);
            // Open returns only once the change screen lists the create action for that date.
            var booking = Open(calendar, friday, ChangeDayStatusViewModelResources.CreateChangeActionText);
            // Superset is used so that other texts on the screen don't fail the check.
            Assert.Superset(new HashSet<string> { "Olivia Citizen", "Little Acorns Brunswick", "Possums (0-2 yrs)", "Pyjama day" }, Texts(booking.View).ToHashSet());
            // Confirm waits both for the success alert and for the change screen to close.
            Confirm(booking, ChangeDayStatusViewModelResources.CreateChangeActionText, ChangeDayStatusViewModelResources.CreateChangeActionAlertMessage);
            WaitForColour(calendar, friday, Colors.CasualBooking);
            // Entry reads the store directly, so this checks what the booking actually wrote.
            Assert.Equal(FeeVariant.Normal, Entry(friday).Variant);

            Change(calendar, friday, ChangeDayStatusViewModelResources.CancelChangeActionText, ChangeDayStatusViewModelResources.CancelChangeActionAlertMessage);
            WaitForColour(calendar, friday, Colors.Available);
            // Cancelling removes the entry rather than marking it, so no entry is left for the
            // date.
            Assert.Null(Entry(friday));

            // A permanent day within the 14 days' notice can only be marked absent.
            var booked = new[] { monday.PlusDays(2), monday.PlusDays(7), monday.PlusDays(9) }
                .Where(d => Period.Between(today, d, PeriodUnits.Days).Days <= 14)
                .First(d => Entry(d) is { Absent: false });
            // The candidates are Wednesday, the following Monday and the following Wednesday. The
            // filter keeps those no more than 14 days from today, and First takes the first with
            // an entry that isn't absent. A null entry fails the property pattern, and First
            // throws if no date qualifies.
            WaitForColour(calendar, booked, Colors.PermanentBooking);
            Change(calendar, booked, ChangeDayStatusViewModelResources.AbsentChangeActionText, ChangeDayStatusViewModelResources.AbsentChangeActionAlertMessage);
            WaitForColour(calendar, booked, Colors.Absent);
            // Marking a permanent day absent keeps its entry but changes the fee variant.
            Assert.Equal(FeeVariant.StdAbs, Entry(booked).Variant);

            // The last place on the next Tuesday goes while the change screen is open.
            var tuesday = monday.PlusDays(8);
            // Tuesday is Monday plus 8, the second week's Tuesday. The screen is opened before the
            // place is taken, so it still offers booking.
            var status = Open(calendar, tuesday, ChangeDayStatusViewModelResources.CreateChangeActionText);
            // An entry for another child id in the same roll and on the same date stands for
            // another parent taking the last place. The date is converted to DateOnly in the same
            // way Entry does.
            var taken = new ParentsApi.Entry { ChildId = 99, RollId = Possums, FeeTypeId = 1, Date = new DateOnly(tuesday.Year, tuesday.Month, tuesday.Day) };
            // The store is also read by the app's threads, hence the lock.
            lock (TestApp.Store.Gate)
            {
                TestApp.Store.Entries.Add(taken);
            }

            // The finally block removes the added entry so later tests see the seeded store.
            try
            {
                // The alert count is noted first, so that only alerts raised after the click are
                // looked at.
                var alerts = Acr.UserDialogs.UserDialogs.Alerts.Count;
                Row(status.View, ChangeDayStatusViewModelResources.CreateChangeActionText).PerformClick();
                // Skip(alerts) leaves only the new alerts, and FirstOrDefault returns null until
                // one appears, which keeps WaitFor polling.
                var refusal = TestApp.WaitFor(() => Acr.UserDialogs.UserDialogs.Alerts.Skip(alerts).FirstOrDefault(), "the refusal's alert");
                // Title and message are compared together as one tuple.
                Assert.Equal(("Something went wrong", Enhanced.Mobile.Forms.Resources.Localisation.AppResources.PaymentDetails_RetrieveErrorTryAgain), (refusal.Title, refusal.Message));
                // The refusal refreshes the calendar, which then shows the day as full, and
                // nothing is written for the child.
                WaitForColour(calendar, tuesday, Colors.Full);
                Assert.Null(Entry(tuesday));
            }
            finally
            {
                lock (TestApp.Store.Gate)
                {
                    TestApp.Store.Entries.Remove(taken);
                }
            }
        }

        [Fact]
        public void The_legend_and_selection_tabs_list_their_rows_and_swiping_to_the_last_month_adds_one()
        {
            var calendar = OpenOliviasPossums();
            // The fragment is kept so the test can later check that its view has gone.
            var calendarScreen = Fragment<CalendarView>();
            var months = calendar.MonthViewModels;
            // The calendar starts with two months loaded.
            Assert.Equal(2, months.Count);

            // The loading cover, faded out once, shows again when loading starts without a fade.
            calendar.StopLoading();
            // Lets the fade-out finish before loading starts again.
            MainLoop.RunUntilIdle();
            calendar.StartLoading(false);
            // With no fade, the cover (the control's second child) must be visible and fully
            // opaque at once, without running the loop.
            Assert.Equal((ViewStates.Visible, 1f), (calendar.GetChildAt(1).Visibility, calendar.GetChildAt(1).Alpha));
            calendar.StopLoading();

            // Swiping onto the last loaded month makes the calendar append another one, so the
            // count goes from 2 to 3.
            Swipe(calendar);
            TestApp.WaitFor(() => months.Count == 3 ? months : null, "a third month");

            var tabs = TestApp.WaitFor(Fragment<EnrolTabBarView>, "tab bar");
            // Assert.True requires SelectTab to report that it switched tabs.
            Assert.True(tabs.SelectTab("legend"));
            var legend = TestApp.WaitFor(Fragment<LegendView>, "legend tab");
            Assert.NotNull(TestApp.WaitFor(() => Row(legend.View, "Casual Booking"), "a legend row"));

            Assert.True(tabs.SelectTab("selections"));
            var selection = TestApp.WaitFor(Fragment<SelectionsView>, "selection tab");
            // The rows bind after the tab shows, so WaitFor polls until at least six texts exist.
            // The exact array, in order, is then compared.
            Assert.Equal(new[] { "Child", "Olivia Citizen", "Service", "Little Acorns Brunswick", "Roll", "Possums (0-2 yrs)" },
                TestApp.WaitFor(() => Texts(selection.View).Count() >= 6 ? Texts(selection.View).ToArray() : null, "selection rows"));

            // Back to the rooms: the calendar's view goes, and the screen is disposed without it.
            ActivityStack.PressBack();
            // Dispose is called only after the view is null, so it must cope with having no view.
            TestApp.WaitFor(() => calendarScreen.View == null ? calendarScreen : null, "the calendar's view gone").Dispose();
        }

        /// <summary>
        /// Stub cache whose Raise pushes an availability change synchronously to subscribers. Its
        /// other members do nothing and complete at once, so the day view model gets data only from
        /// Raise. Refreshed and Refreshing are never raised.
        /// </summary>
        private sealed class AvailabilityCache : Enhanced.Mobile.Contracts.IRollAvailabilityCacheService
        {
            public event EventHandler Refreshed;
            public event EventHandler Refreshing;
            public event EventHandler<MvvmCross.Base.MvxValueEventArgs<Enhanced.Mobile.Contracts.RollAvailabilityChangedEventArgs>> RollAvailabilityChanged;

            public void Raise(Enhanced.Mobile.Contracts.RollAvailabilityChangedEventArgs e) => RollAvailabilityChanged?.Invoke(this, new MvvmCross.Base.MvxValueEventArgs<Enhanced.Mobile.Contracts.RollAvailabilityChangedEventArgs>(e));
            public void Clear(int childId, int rollId) { }
            public System.Threading.Tasks.Task GetAsync(System.Threading.Tasks.Task delayTask, int childId, int rollId, DateTimeZone zone, LocalDate start, LocalDate end, System.Threading.CancellationToken token) => System.Threading.Tasks.Task.CompletedTask;
            public System.Threading.Tasks.Task SetAsync(int childId, int rollId, DateTimeZone zone, LocalDate date, Enhanced.Mobile.Models.RollAvailability availability, System.Threading.CancellationToken token) => System.Threading.Tasks.Task.CompletedTask;
        }

        // An available day can be booked (shown at full opacity) until its cut-off: midnight so
        // many days before it, or so many hours before its 07:00 opening.
        [Theory]
        [InlineData(CasualBookingTimeRestrictionType.NoRestriction, 0, 0, true)]
        [InlineData(CasualBookingTimeRestrictionType.DisallowBookingOnOrBeforeSessionDay, 3, 2, true)]
        [InlineData(CasualBookingTimeRestrictionType.DisallowBookingOnOrBeforeSessionDay, 3, 3, false)]
        [InlineData(CasualBookingTimeRestrictionType.DisallowBookingHoursBeforeSessionTime, 1, 7, true)]
        [InlineData(CasualBookingTimeRestrictionType.DisallowBookingHoursBeforeSessionTime, 1, 31, false)]
        public void An_available_day_is_open_for_booking_until_its_cut_off(CasualBookingTimeRestrictionType restriction, int daysAhead, int before, bool open)
        {
            // The date is today in the service zone plus the row's days ahead.
            var date = NodaTime.SystemClock.Instance.GetCurrentInstant().InZone(Melbourne).Date.PlusDays(daysAhead);
            var cache = new AvailabilityCache();
            var day = new DayViewModel(null, cache);
            // The same value is passed as both days-before and hours-before, so only the one the
            // restriction type selects counts. Example: booking 3 days ahead with 2 days' notice,
            // the cut-off is midnight one day from now, so the day is open; with 3 days' notice
            // the cut-off is today's midnight, already past. For tomorrow, 07:00 minus 7 hours is
            // tonight's midnight, so it is open; minus 31 hours is this morning's midnight, so it
            // is closed.
            day.Prepare(new DayViewModel.CalendarParameters
            {
                ChildId = Olivia, RollId = Possums, ServiceDateTimeZone = Melbourne, Date = date, MonthDate = date,
                IsCasualBookingEnabled = true, TimeRestrictionType = restriction, OpenFrom = TimeSpan.FromHours(7),
                DisallowedAfterTime = TimeSpan.Zero, DisallowedDaysBefore = before, DisallowedHoursBefore = before,
            });

            // One of four places is used and the child's status is Available, so the day gets the
            // available colour whether or not it is still open.
            cache.Raise(new Enhanced.Mobile.Contracts.RollAvailabilityChangedEventArgs(Olivia, Possums, Melbourne, new Dictionary<int, decimal> { [1] = 1m },
                new Dictionary<LocalDate, Enhanced.Mobile.Models.RollAvailability>
                {
                    [date] = new Enhanced.Mobile.Models.RollAvailability
                    {
                        PlaceLimit = 4, UtilisedPlaces = 1,
                        ChildDateValues = new Dictionary<int, Enhanced.Mobile.Models.ChildDateValue> { [Olivia] = new Enhanced.Mobile.Models.ChildDateValue { DayStatus = Enhanced.Mobile.Models.DayStatus.Available } },
                    },
                }));

            Assert.Equal(Colors.Available, day.BackgroundColor);
            // A day past its cut-off keeps the colour and only drops to half opacity.
            Assert.Equal(open ? 1f : 0.5f, day.Opacity);
        }

        // ---- the path ----

        private static CalendarControl OpenOliviasPossums()
        {
            // Every UI test starts from a fresh sign-in.
            var home = SignInTests.SignInToHome();
            // The toggle must be off before Bookings is tapped, so that the rooms list opens;
            // Dispose turns it back on.
            Toggles.EnableBookingsForAllParents = false;
            ((HomeViewModel)home.BindingContext).MenuItems.First(i => i.MenuTitle == "Bookings").MenuCommand.Execute(null);
            var rooms = TestApp.WaitFor(Fragment<CasualBookingContextView>, "rooms list");
            // RowAfter looks only below the child's section row, so a room with the same name
            // under another child is not picked.
            TestApp.WaitFor(() => RowAfter(rooms.View, "Olivia Citizen", "Possums (0-2 yrs)"), "Olivia's Possums row").PerformClick();
            // Polls until the calendar screen is up and its view holds the calendar control.
            return TestApp.WaitFor(() => Fragment<CalendarView>()?.View?.FindViewById<CalendarControl>(2131558744), "calendar");
        }

        /// <summary>
        /// Times out unless the change screen for that date offers the given action.
        /// </summary>
        private static ChangeDayStatusView Open(CalendarControl calendar, LocalDate date, string action)
        {
            var day = ShowDay(calendar, date);
            day.PerformClick();
            var status = TestApp.WaitFor(Fragment<ChangeDayStatusView>, "change screen for " + date);
            TestApp.WaitFor(() => Row(status.View, action), action + " on " + date);
            return status;
        }

        /// <summary>
        /// Opens the date and confirms the action in one step; done is the success alert's message.
        /// </summary>
        private static void Change(CalendarControl calendar, LocalDate date, string action, string done) => Confirm(Open(calendar, date, action), action, done);

        private static void Confirm(ChangeDayStatusView status, string action, string done)
        {
            Row(status.View, action).PerformClick();
            // The match needs both the alert and the change screen to be gone, which shows the
            // change finished and the calendar is back on top.
            TestApp.WaitFor(() => Acr.UserDialogs.UserDialogs.Alerts.LastOrDefault(a => a.Message == done && Fragment<ChangeDayStatusView>() == null), "'" + done + "'");
        }

        /// <summary>Swipes to the month of the date and gives its cell there.</summary>
        private static DayView ShowDay(CalendarControl calendar, LocalDate date)
        {
            // Only the month number is compared, not the year. Each pass swipes once and waits
            // until the current index changes, so a swipe that doesn't move the calendar ends with
            // WaitFor timing out.
            var months = calendar.MonthViewModels;
            while (months[calendar.CurrentMonthIndex].MonthDate.Month != date.Month)
            {
                var index = calendar.CurrentMonthIndex;
                Swipe(calendar);
                TestApp.WaitFor(() => calendar.CurrentMonthIndex != index ? calendar : null, "the next month");
            }

            // Cells bind after a swipe, so the search polls over every month view showing the
            // date's month until a day cell with that date appears.
            return TestApp.WaitFor(() => Views(calendar).OfType<MonthView>()
                .Where(m => ((MonthViewModel)m.DataContext).MonthDate.Month == date.Month)
                .SelectMany(Views).OfType<DayView>().FirstOrDefault(d => ((DayViewModel)d.DataContext).Date == date), "cell of " + date);
        }

        private static void Swipe(CalendarControl calendar)
        {
            // A single leftward drag, 900 to 100 at height 100 over 20 ms, posted to the main loop
            // so it runs on the UI thread and brings in the next month.
            MainLoop.Post(() =>
            {
                calendar.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 900, 100, 0));
                calendar.DispatchTouchEvent(MotionEvent.Obtain(0, 10, MotionEventActions.Move, 100, 100, 0));
                calendar.DispatchTouchEvent(MotionEvent.Obtain(0, 20, MotionEventActions.Up, 100, 100, 0));
            });
            // Runs the loop until idle so the gesture has been handled before Swipe returns.
            MainLoop.RunUntilIdle();
        }

        private static void WaitForColour(CalendarControl calendar, LocalDate date, Xamarin.Forms.Color colour)
        {
            var day = ShowDay(calendar, date);
            // The Forms colour is converted so it can be compared with the Android ColorDrawable
            // colours in the cell.
            var expected = colour.ToAndroid();
            // Any view in the cell's tree may carry the background, so the whole tree is searched.
            TestApp.WaitFor(() => Views(day).Select(v => v.Background).OfType<ColorDrawable>().Any(b => b.Color == expected) ? day : null,
                date + " coloured " + colour.ToHex(), 15);
        }

        private static ParentsApi.Entry Entry(LocalDate date)
        {
            lock (TestApp.Store.Gate)
            {
                // Returns null when the child has no entry in the roll on that date.
                return TestApp.Store.Entries.FirstOrDefault(e => e.ChildId == Olivia && e.RollId == Possums && e.Date == new DateOnly(date.Year, date.Month, date.Day));
            }
        }

        // ---- finding views ----

        private static T Fragment<T>() where T : Fragment =>
            ActivityStack.Top is FragmentActivity activity ? Fragments(activity.SupportFragmentManager).OfType<T>().LastOrDefault(f => f.View != null) : null;

        /// <summary>
        /// Walks resumed fragments depth-first, each parent before its children, so LastOrDefault
        /// in Fragment finds the last resumed match that has a view.
        /// </summary>
        private static IEnumerable<Fragment> Fragments(FragmentManager manager) =>
            manager.Fragments.Where(f => f.IsResumed).SelectMany(f => new[] { f }.Concat(Fragments(f.ChildFragmentManager)));

        /// <summary>
        /// Pre-order walk of the view tree, root included.
        /// </summary>
        private static IEnumerable<View> Views(View view) =>
            new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))) : Enumerable.Empty<View>());

        /// <summary>
        /// Drops null and empty texts.
        /// </summary>
        private static IEnumerable<string> Texts(View view) => Views(view).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t));

        /// <summary>
        /// Only the children a RecyclerView has laid out are seen; rows scrolled off screen are
        /// missed.
        /// </summary>
        private static IEnumerable<View> Rows(View screen) =>
            Views(screen).OfType<global::Android.Support.V7.Widget.RecyclerView>().SelectMany(r => Enumerable.Range(0, r.ChildCount).Select(r.GetChildAt));

        private static View Row(View screen, string text) => Rows(screen).FirstOrDefault(r => Texts(r).Contains(text));

        /// <summary>
        /// Skips rows until the section's row, then searches from that row on, the section row
        /// included.
        /// </summary>
        private static View RowAfter(View screen, string section, string text) =>
            Rows(screen).SkipWhile(r => !Texts(r).Contains(section)).FirstOrDefault(r => Texts(r).Contains(text));
    }
}
