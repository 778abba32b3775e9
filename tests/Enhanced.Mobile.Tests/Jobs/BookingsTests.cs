/*
 * Drives the signed-in app through the Bookings screens end to end, reading and changing the
 * shared store only under its Gate lock. The helpers open Bookings from the home tile, move the
 * calendar to a date and wait until loading ends, and pick a weekday a set number of weeks ahead.
 * That way each test works on a day no other test changes. The tests cover marking a booked child
 * absent, choosing between two centres, the empty state, the error panel, and an absence the
 * server refuses.
 */
using System;
using Android.OS;
using System.Collections.Generic;
using System.Linq;
using Enhanced.Mobile.Forms.Shared.Controls;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.Pages.Bookings;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Forms.Shared.ViewModel.Bookings;
using Enhanced.Mobile.Tests.Android;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xunit;

namespace Enhanced.Mobile.Tests.Jobs
{
    public class BookingsTests
    {
        /// <summary>
        /// Account of the parent linked to a single centre, signed in with its password by several
        /// tests here.
        /// </summary>
        private const string Linh = "linh.nguyen@example.com";

        /// <summary>Opens Bookings from the home tile as a tap would.</summary>
        private static void OpenBookings(HomePage home) =>
            ((HomeViewModel)home.BindingContext).MenuItems.First(item => item.MenuTitle == "Bookings").MenuCommand.Execute(null);

        /// <summary>Swipes the calendar to the day's month and taps the day; gives the rows the list shows once loaded.</summary>
        private static List<Cell> ChooseDay(BookingsPage page, DateTime day)
        {
            // DisplayDate moves the calendar to the day's month and SelectedDate acts as the tap.
            // RunUntilIdle lets the selection handlers run before waiting for IsLoading to clear.
            var calendar = TestApp.All(page).OfType<QkCalendar>().Single();
            calendar.DisplayDate = day;
            calendar.SelectedDate = day;
            MainLoop.RunUntilIdle();
            TestApp.WaitFor(() => page.ViewModel.IsLoading ? null : page, "bookings read");
            var list = TestApp.All(page).OfType<ListView>().Single();
            // Only as many templated rows as SelectedDayBookings holds are taken, so the returned
            // count always equals the number of bookings for that day.
            return page.ViewModel.SelectedDayBookings.Select((_, i) => list.TemplatedItems[i]).ToList();
        }

        /// <summary>
        /// A booking row is a ViewCell, so its elements are searched from its View.
        /// </summary>
        private static IEnumerable<Element> AllIn(Cell cell) => TestApp.All(((ViewCell)cell).View);

        /// <summary>A weekday some weeks ahead that only the given test touches.</summary>
        private static DateTime Ahead(int weeks, DayOfWeek dayOfWeek) =>
            DateTime.Today.AddDays(7 * weeks + ((int)dayOfWeek - (int)DateTime.Today.DayOfWeek + 7) % 7);

        [Fact]
        public void A_parent_with_one_centre_marks_a_booked_child_absent_and_sees_it_absent()
        {
            OpenBookings(SignInTests.SignInToHome(Linh, "Koala#2024"));
            var page = TestApp.WaitFor(TestApp.Shown<BookingsPage>, "bookings page");
            // Ahead adds whole weeks plus the days to the next such weekday, counting today as
            // zero. For example, on a Friday, Wednesday gives (3 - 5 + 7) % 7 = 5, so 9 weeks
            // ahead is today plus 68 days.
            var day = Ahead(9, DayOfWeek.Wednesday);

            var rows = ChooseDay(page, day);
            // The selected day's heading is the full weekday name, the day of the month and the
            // short month name.
            Assert.Contains(TestApp.All(page).OfType<Label>(), label => label.Text == $"{day:dddd d MMM}");
            var row = (RollBookingModel)Assert.Single(rows).BindingContext;
            Assert.Equal(("Mia", "Koalas", "Booked"), (row.FirstName, row.RollName, row.BookingStatus));

            var markAbsent = AllIn(rows.Single()).OfType<Button>().Single(b => b.Text == "Mark Absent");
            Assert.True(markAbsent.IsVisible);
            markAbsent.SendClicked();
            var confirm = TestApp.WaitFor(TestApp.Shown<MarkAbsentConfirmationPage>, "mark absent confirmation");
            Assert.Equal("Mia (Koalas)", confirm.ViewModel.ChildAndRollName);
            // The confirmation page's own button sends the absence; the success popup text then
            // shows it was accepted.
            confirm.FindByName<Button>("MarkAbsentButton").SendClicked();

            TestApp.WaitFor(() => confirm.ViewModel.PopupIsOpen ? confirm : null, "confirmation popup");
            Assert.Contains("This absence has been marked", confirm.ViewModel.PopupText);
            // The listed booking must turn Absent on screen before the store itself is checked.
            TestApp.WaitFor(() => page.ViewModel.SelectedDayBookings.SingleOrDefault(b => b.BookingStatus == "Absent"), "absent booking");
            lock (TestApp.Store.Gate)
            {
                // The store entry for child id 3 on that date must now be flagged Absent.
                Assert.True(TestApp.Store.Entries.Single(e => e.ChildId == 3 && e.Date == DateOnly.FromDateTime(day)).Absent);
            }

            // Today moves the selection back to the current date. The first 40-wide button must
            // switch the calendar to Week mode, and choosing the day again must still show the
            // absence.
            TestApp.All(page).OfType<Button>().Single(b => b.Text == "Today").SendClicked();
            Assert.Equal(DateTime.Today, page.ViewModel.SelectedDate);
            TestApp.All(page).OfType<Button>().First(b => b.WidthRequest == 40).SendClicked();
            Assert.Equal(CalendarViewMode.Week, page.ViewModel.CalendarMode);
            Assert.Equal("Absent", ((RollBookingModel)Assert.Single(ChooseDay(page, day)).BindingContext).BookingStatus);
        }

        [Fact]
        public void A_parent_with_two_centres_chooses_one_and_an_unbooked_day_shows_the_empty_state()
        {
            OpenBookings(SignInTests.SignInToHome());
            var listing = TestApp.WaitFor(TestApp.Shown<CentreListingPage>, "centre listing");
            var list = TestApp.All(listing).OfType<ListView>().Single();
            // For each centre row, the first two label texts are the family name and then the
            // centre name.
            var rows = listing.ViewModel.Centres.Select((_, i) => AllIn(list.TemplatedItems[i]).OfType<Label>().Select(l => l.Text).Take(2)).ToList();
            Assert.Equal(new[] { new[] { "Citizen", "Little Acorns Brunswick" }, new[] { "Citizen", "Little Acorns Coburg" } }, rows);

            // Selecting the second centre opens its own Bookings page, titled with that centre's
            // name.
            list.SelectedItem = listing.ViewModel.Centres[1];
            var page = TestApp.WaitFor(TestApp.Shown<BookingsPage>, "bookings page");
            Assert.Equal("Little Acorns Coburg", page.Title);
            var jack = (RollBookingModel)Assert.Single(ChooseDay(page, Ahead(3, DayOfWeek.Friday))).BindingContext;
            Assert.Equal(("Jack", "Koalas"), (jack.FirstName, jack.RollName));

            // A Saturday with no bookings hides the list and shows the empty state's parent
            // layout.
            Assert.Empty(ChooseDay(page, Ahead(3, DayOfWeek.Saturday)));
            Assert.False(TestApp.All(page).OfType<ListView>().Single().IsVisible);
            var empty = (StackLayout)TestApp.All(page).OfType<Label>().Single(l => l.Text == "No bookings to show").Parent;
            Assert.True(empty.IsVisible);
            // The centre's phone number loads separately, so the test waits for it before pressing
            // Contact Centre, which must hand a tel: intent to the activity stack.
            TestApp.WaitFor(() => page.ViewModel.CentreContactNumber, "centre's number");
            empty.Children.OfType<Button>().Single(b => b.Text == "Contact Centre").SendClicked();
            Assert.Equal("tel:0390000102", global::Android.App.ActivityStack.ExternalIntents.Last().Data.ToString());
        }

        [Fact]
        public void Bookings_that_cannot_be_read_show_the_error_panel_until_try_again_reads_them()
        {
            OpenBookings(SignInTests.SignInToHome(Linh, "Koala#2024"));
            var page = TestApp.WaitFor(TestApp.Shown<BookingsPage>, "bookings page");
            // These are the family's linked service ids. Removing 102 makes the day's bookings
            // fail to load with the generic error message. The finally block puts the id back
            // under the lock, so later tests see the store unchanged even if an assertion throws.
            var linked = TestApp.Store.Families.Single(f => f.Name == "Nguyen").Services;
            try
            {
                lock (TestApp.Store.Gate)
                {
                    linked.Remove(102);
                }

                Assert.Empty(ChooseDay(page, Ahead(14, DayOfWeek.Monday)));
                Assert.True(page.ViewModel.HasError);
                Assert.Equal("Something went wrong", page.ViewModel.ErrorMessage);
            }
            finally
            {
                lock (TestApp.Store.Gate)
                {
                    linked.Add(102);
                }
            }

            // Try again reloads the same day now that the link is restored; one booking must
            // appear and HasError must clear.
            TestApp.All(page).OfType<ErrorControl>().Single().TryAgainCommand.Execute(null);
            TestApp.WaitFor(() => page.ViewModel.SelectedDayBookings.SingleOrDefault(), "the day's booking after try again");
            Assert.False(page.ViewModel.HasError);
        }

        [Fact]
        public void An_absence_the_server_refuses_shows_the_error_popup_and_keeps_the_booking()
        {
            OpenBookings(SignInTests.SignInToHome(Linh, "Koala#2024"));
            var page = TestApp.WaitFor(TestApp.Shown<BookingsPage>, "bookings page");
            var day = Ahead(11, DayOfWeek.Tuesday);
            AllIn(ChooseDay(page, day).Single()).OfType<Button>().Single(b => b.Text == "Mark Absent").SendClicked();
            var confirm = TestApp.WaitFor(TestApp.Shown<MarkAbsentConfirmationPage>, "mark absent confirmation");
            // Meanwhile the centre marks it absent, so the server refuses a second absence.
            var entry = TestApp.Store.Entries.Single(e => e.ChildId == 3 && e.Date == DateOnly.FromDateTime(day));
            lock (TestApp.Store.Gate)
            {
                // Variant is changed under the lock while the confirmation page is still open, so
                // the page still shows the day as booked when the absence is sent.
                entry.Variant = Enhanced.Mobile.Forms.Dto.FeeVariant.StdAbs;
            }

            confirm.FindByName<Button>("MarkAbsentButton").SendClicked();

            TestApp.WaitFor(() => confirm.ViewModel.PopupIsOpen ? confirm : null, "error popup");
            Assert.True(confirm.ViewModel.HasError);
            // The error popup offers Try again and keeps the confirmation options, and the listed
            // booking stays Booked because nothing changed.
            Assert.Equal(("Uh Oh!", "Try again"), (confirm.ViewModel.PopupTitle, confirm.ViewModel.PopupButtonTryAgain));
            Assert.True(confirm.ViewModel.ShowConfirmationOptions);
            Assert.Equal("Booked", page.ViewModel.SelectedDayBookings.Single().BookingStatus);
        }
    }
}
