/*
 * Covers the settings screen, its tablet dialog size, launches from notifications and shortcuts,
 * sign-out clean-up and the server's minimum-app-version gate, all as one seeded parent. Native
 * Android views are reached through RecyclerView rows with Row, and MvvmCross screens through the
 * view models of the top activity and its resumed fragments with ShownViewModels and Shows.
 * Server-side effects are read from TestApp.Store under its Gate lock. Tests that change the
 * server's minimum version over HTTP clear it again in a finally block, and tests that leave
 * server state behind undo it for the tests that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Enhanced.Mobile.Android;
using Enhanced.Mobile.Android.Views;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Tests.Android;
using Enhanced.Mobile.ViewModels.Enrol;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.ViewModels;
using Xunit;

namespace Enhanced.Mobile.Tests.Jobs
{
    public class SettingsAndStartTests
    {
        /// <summary>
        /// Sign-in name and password of the seeded parent; the store's parent record is found by
        /// this same user name.
        /// </summary>
        private const string Linh = "linh.nguyen@example.com";
        private const string LinhPassword = "Koala#2024";

        private static SettingsView OpenSettings()
        {
            SignInTests.SignInToHome(Linh, LinhPassword);
            ((DrawerView)ActivityStack.Top).ViewModel.ShowSettingsCommand.Execute(null);
            return TestApp.WaitFor(() => ActivityStack.Top as SettingsView, "settings");
        }

        /// <summary>
        /// An id of 0 means the whole row: the list is looked up by a literal resource id and the
        /// row view itself is cast to T. Any other id looks in the recyclerView list and returns
        /// that child of the row. FindViewHolderForAdapterPosition gives null for a row not yet
        /// laid out, and the cast gives null for a wrong type, so WaitFor retries in both cases.
        /// For example, Row&lt;View&gt;(frequency, 2, 0) gives the third row of the frequency
        /// picker.
        /// </summary>
        private static T Row<T>(Activity screen, int position, int id) where T : global::Android.Views.View =>
            TestApp.WaitFor(() => screen.FindViewById<RecyclerView>(id == 0 ? 2131558745 : Resource.Id.recyclerView).FindViewHolderForAdapterPosition(position)?.ItemView is var row && row != null
                ? (id == 0 ? row as T : row.FindViewById<T>(id)) : null, "row " + position + " of " + screen.GetType().Name);

        private static ParentsApi.Registration[] Registrations(string user)
        {
            lock (TestApp.Store.Gate)
            {
                // Copied to an array inside the lock so callers can enumerate the result after the
                // lock is released.
                return TestApp.Store.Registrations.Values.Where(r => r.User == user).ToArray();
            }
        }

        /// <summary>The view models of the top activity and of its resumed fragments.</summary>
        private static IEnumerable<IMvxViewModel> ShownViewModels()
        {
            // Walks resumed fragments only, recursing into each fragment's child manager;
            // fragments that are not MvvmCross views add no view model, but their children are
            // still searched.
            IEnumerable<IMvxViewModel> Of(FragmentManager manager) => manager.Fragments.Where(f => f.IsResumed)
                .SelectMany(f => (f is MvvmCross.Platforms.Android.Views.IMvxAndroidView view ? new[] { view.ViewModel } : Array.Empty<IMvxViewModel>()).Concat(Of(f.ChildFragmentManager)));
            var top = ActivityStack.Top;
            // The top activity's view model comes first, so Shows prefers it over fragment view
            // models when both match.
            return (top is MvvmCross.Platforms.Android.Views.IMvxAndroidView view ? new[] { view.ViewModel } : Array.Empty<IMvxViewModel>())
                .Concat(top is FragmentActivity activity ? Of(activity.SupportFragmentManager) : Enumerable.Empty<IMvxViewModel>());
        }

        private static T Shows<T>(Func<T, bool> match, string what) where T : class, IMvxViewModel =>
            TestApp.WaitFor(() => ShownViewModels().OfType<T>().FirstOrDefault(match), what);

        /// <summary>
        /// Builds an intent with SplashScreenActivity's click action, carrying every pair as a
        /// string extra inside one nested bundle under "remoteNotificationExtras".
        /// </summary>
        private static Intent Notification(params (string Key, string Value)[] values)
        {
            var extras = new Bundle();
            foreach (var (key, value) in values)
            {
                extras.PutString(key, value);
            }

            return new Intent(SplashScreenActivity.EnhancedClickAction).PutExtra("remoteNotificationExtras", extras);
        }

        [Fact]
        public void Settings_switches_notifications_and_the_frequency_on_the_server_and_shows_the_app_info()
        {
            var settings = OpenSettings();
            var parent = TestApp.Store.Parents.Single(p => p.Seed.User == Linh);
            // Row 0 shows the signed-in user name and row 6 the app version.
            Assert.StartsWith("linh.nguyen@", Row<TextView>(settings, 0, Resource.Id.detail).Text);
            Assert.Equal(settings.ViewModel.AppVersion, Row<TextView>(settings, 6, Resource.Id.detail).Text);

            // Turning the switch on must register the device, set the parent's flag on the server
            // and update the view model; all three are waited for together.
            Row<CompoundButton>(settings, 1, Resource.Id.uiSwitch).PerformClick();
            Assert.True(MainLoop.RunUntil(() => Registrations(Linh).Any() && parent.DailyJournals && settings.ViewModel.CanSetDailyJournalNotifications, TimeSpan.FromSeconds(10)), "no registration");

            Row<global::Android.Views.View>(settings, 4, Resource.Id.clickable).PerformClick();
            var frequency = TestApp.WaitFor(() => ActivityStack.Top as NotificationFrequencyView, "frequency picker");
            // Third row of the picker, which the server must record as Daily.
            Row<global::Android.Views.View>(frequency, 2, 0).PerformClick();
            Assert.True(MainLoop.RunUntil(() => parent.Frequency == ParentsApi.NotificationFrequency.Daily, TimeSpan.FromSeconds(10)), "frequency not kept");
            // Closing the picker returns to settings, which must then show the new frequency.
            frequency.Finish();
            Assert.True(MainLoop.RunUntil(() => settings.ViewModel.NotificationFrequency == "Daily", TimeSpan.FromSeconds(5)));

            // A second click turns the switch off, and the registration and the server flag must
            // both go.
            Row<CompoundButton>(settings, 1, Resource.Id.uiSwitch).PerformClick();
            Assert.True(MainLoop.RunUntil(() => !Registrations(Linh).Any() && !parent.DailyJournals, TimeSpan.FromSeconds(10)), "registration kept");

            Row<global::Android.Views.View>(settings, 5, Resource.Id.clickable).PerformClick();
            var acknowledgements = TestApp.WaitFor(() => ActivityStack.Top as AcknowledgementsView, "acknowledgements");
            // At least one markdown text must contain the expected attribution.
            Assert.Contains(acknowledgements.ViewModel.MarkdownAcknowledgements, text => text.Contains("Newton-King"));
        }

        [Fact]
        public void On_a_tablet_settings_open_as_a_dialog_of_nine_tenths_of_the_screen()
        {
            // The real metrics are saved and then overwritten with a tablet's 1600 by 2560 pixels
            // at density 2, i.e. 800 by 1280 dp.
            var metrics = global::Android.Content.Res.Resources.System.DisplayMetrics;
            var phone = (metrics.WidthPixels, metrics.HeightPixels, metrics.Density);
            (metrics.WidthPixels, metrics.HeightPixels, metrics.Density) = (1600, 2560, 2f);
            try
            {
                var settings = OpenSettings();
                // Nine tenths of each dimension: 1600 × 0.9 = 1440 and 2560 × 0.9 = 2304.
                Assert.Equal((1440, 2304), (settings.Window.Attributes.Width, settings.Window.Attributes.Height));
            }
            finally
            {
                (metrics.WidthPixels, metrics.HeightPixels, metrics.Density) = phone;
            }
        }

        [Fact]
        public void A_notification_for_an_observation_opens_it_after_sign_in_and_lifts_the_loading_overlay()
        {
            SignInTests.StartSignedOut();
            // The app is started by the notification while signed out, so the observation must
            // still open after signing in.
            TestApp.Start(Notification(("childIds", "3"), ("observationId", "2")));

            var signIn = TestApp.WaitFor(SignInTests.SignInForm, "sign-in form");
            Assert.Null(TestApp.SignIn(signIn, Linh, LinhPassword));

            // The observation is matched by the title the store holds for observation 2.
            Shows<ObservationTabBarViewModel>(vm => vm.NavigationItemTitle == TestApp.Store.Observations.Single(o => o.ObservationId == 2).Title, "observation 2");
            var drawer = (DrawerView)ActivityStack.Top;
            // The drawer's loading overlay must be lifted once the observation has opened.
            Assert.True(MainLoop.RunUntil(() => !drawer.IsLoadingNotification, TimeSpan.FromSeconds(10)), "the loading overlay stays");
        }

        [Fact]
        public void A_notification_for_a_casual_booking_day_opens_that_days_change_when_signed_in()
        {
            SignInTests.SignInToHome();
            // Five weeks ahead of today; the date is split into separate year, month and day
            // extras.
            var day = NodaTime.LocalDate.FromDateTime(DateTime.Today).PlusWeeks(5);
            ActivityStack.Launch(Notification(("childIds", "1"), ("rollId", "11"), ("casualBookingYear", day.Year.ToString()),
                ("casualBookingMonth", day.Month.ToString()), ("casualBookingDay", day.Day.ToString())).SetClass(global::Android.App.Application.Context, typeof(SplashScreenActivity)));

            // Date is a non-public instance property, so it is read by reflection; Equals compares
            // the boxed LocalDate by value.
            Shows<ChangeDayStatusViewModel>(vm => Equals(typeof(ChangeDayStatusViewModel).GetProperty("Date", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(vm), day), "the change of " + day);
        }

        [Fact]
        public void A_published_shortcut_opens_its_screen_and_sign_out_removes_them_and_the_registration_and_asks_to_sign_in_again()
        {
            var parent = TestApp.Store.Parents.Single(p => p.Seed.User == Linh);
            // Availability is on only while signing in, so the published shortcuts include
            // Bookings; it is turned off again right after.
            lock (TestApp.Store.Gate)
            {
                parent.CasualBookingAvailability = true;
            }

            SignInTests.StartSignedOut();
            SignInTests.SignInToHome(Linh, LinhPassword);
            lock (TestApp.Store.Gate)
            {
                parent.CasualBookingAvailability = false;
            }

            Assert.True(MainLoop.RunUntil(() => Registrations(Linh).Any(), TimeSpan.FromSeconds(10)), "no registration on signing in");
            var shortcuts = (ShortcutManager)global::Android.App.Application.Context.GetSystemService(Context.ShortcutService);
            // Both the set of shortcuts and their order are checked.
            Assert.Equal(new[] { "Bookings", "DailyJournals", "Observations", "Images" }, shortcuts.DynamicShortcuts.Select(s => s.Id));

            // Starting the app with the shortcut's own intent must land on the observations tab
            // bar in the drawer.
            TestApp.Start(shortcuts.DynamicShortcuts.Single(s => s.Id == "Observations").Intent);
            TestApp.WaitFor(() => ActivityStack.Top is DrawerView ? ShownViewModels().OfType<ObvitroTabBarViewModel>().FirstOrDefault() : null, "observations");

            ((DrawerView)ActivityStack.Top).ViewModel.SignOutCommand.Execute(null);
            TestApp.WaitFor(() => TestApp.Shown<SignInPage>(), "sign-in page");
            // Sign-out must remove every dynamic shortcut and, below, the server registration.
            Assert.Empty(shortcuts.DynamicShortcuts);
            Assert.True(MainLoop.RunUntil(() => !Registrations(Linh).Any(), TimeSpan.FromSeconds(10)), "registration kept on signing out");

            // A plain start after sign-out must show the sign-in form, not the home page.
            TestApp.Start();
            var again = TestApp.WaitFor(SignInTests.SignInForm, "sign-in form");
            Assert.Null(TestApp.Shown<HomePage>());
        }

        [Fact]
        public void A_start_naming_get_started_shows_it_with_the_release_notes_and_the_rating_prompt_and_refresh_goes_home()
        {
            SignInTests.SignInToHome(Linh, LinhPassword);
            var preferences = MvvmCross.Mvx.IoCProvider.Resolve<Enhanced.Mobile.Contracts.IPreferenceService>();
            // These preferences are set before the restart; the test then expects the release
            // notes, a rating prompt and OptOutOfRating to have become true.
            preferences.SetInt32("LastRun", 0);
            preferences.SetInt32("SignInsWithoutRatingPrompt", 5);
            preferences.SetBoolean("OptOutOfRating", false);
            // The shortcut is handed over as a PersistableBundle with type GetStarted on the
            // launcher intent.
            var shortcut = new PersistableBundle();
            shortcut.PutString("type", "GetStarted");
            var before = UserDialogs.Alerts.Count;

            TestApp.Start(TestApp.LauncherIntent().PutExtra("shortcut", shortcut));

            // Closing the release notes lets the start go on to the rating prompt and the
            // get-started screen.
            TestApp.WaitFor(() => ActivityStack.Top as ReleaseNotesView, "release notes").Finish();
            Assert.True(MainLoop.RunUntil(() => UserDialogs.Alerts.Skip(before).Any(a => (a.Title + a.Message).Contains("Rate My Family Lounge")), TimeSpan.FromSeconds(5)), "no rating prompt");
            Assert.True(preferences.GetBoolean("OptOutOfRating"));
            // Any get-started view model matches; its action must lead to the home page.
            var getStarted = Shows<Enhanced.Mobile.ViewModels.Shared.GetStartedViewModel>(_ => true, "get started");
            getStarted.ActionCommand.Execute(null);
            TestApp.WaitFor(TestApp.Shown<HomePage>, "home page");
        }

        [Fact]
        public void When_the_services_cannot_be_had_the_sign_in_panels_sign_out_returns_to_the_form()
        {
            var signIn = SignInTests.StartSignedOut();
            // As a new process has it: a failed fetch keeps the services of an earlier sign-in.
            MvvmCross.Mvx.IoCProvider.Resolve<Enhanced.Mobile.Forms.Services.IUserService>().FamilyServices.Clear();
            var server = System.Environment.GetEnvironmentVariable("ENHANCED_SERVER_URL");
            using var http = new HttpClient();
            // Raising the minimum version makes the services fetch fail during sign-in, which the
            // view model reports through FailedToGetServices.
            http.PostAsync(server + "standin/minimum-app-version?version=99.0", null).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            try
            {
                Assert.Null(TestApp.SignIn(signIn, Linh, LinhPassword));
                var viewModel = (SignInViewModelV2)signIn.BindingContext;
                Assert.True(MainLoop.RunUntil(() => viewModel.FailedToGetServices, TimeSpan.FromSeconds(10)), "no error panel");
            }
            finally
            {
                // An empty version clears the minimum; its status is not checked, so the clean-up
                // cannot fail the test.
                http.PostAsync(server + "standin/minimum-app-version?version=", null).GetAwaiter().GetResult();
            }

            var signOut = TestApp.All(signIn).OfType<Xamarin.Forms.Button>().Single(b => b.Text == "Sign out");
            Assert.True(signOut.IsVisible);
            ((Xamarin.Forms.IButtonController)signOut).SendClicked();

            // A different sign-in page whose SignInUrl is set counts as the new form; the old page
            // may still be shown briefly.
            TestApp.WaitFor(() => TestApp.Shown<SignInPage>() is SignInPage page && page != signIn && ((SignInViewModelV2)page.BindingContext).SignInUrl != null ? page : null, "a new sign-in form");
            Assert.False(MvvmCross.Mvx.IoCProvider.Resolve<Enhanced.Mobile.Forms.Contracts.IAuthenticationService>().IsAuthenticated);
        }

        [Fact]
        public void A_server_asking_for_a_newer_app_stops_the_call_and_the_parent_is_told_to_update()
        {
            var settings = OpenSettings();
            var server = System.Environment.GetEnvironmentVariable("ENHANCED_SERVER_URL");
            using var http = new HttpClient();
            http.PostAsync(server + "standin/minimum-app-version?version=99.0", null).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            try
            {
                var before = UserDialogs.Alerts.Count;
                // Row 2's switch makes a server call that the raised minimum version stops.
                Row<CompoundButton>(settings, 2, Resource.Id.uiSwitch).PerformClick();
                var alert = TestApp.WaitFor(() => UserDialogs.Alerts.Skip(before).FirstOrDefault(), "alert");
                Assert.Contains("update", alert.Message, StringComparison.OrdinalIgnoreCase);
                // The stopped call must leave the switch off in the view model.
                Assert.False(settings.ViewModel.ObservationNotifications);
            }
            finally
            {
                http.PostAsync(server + "standin/minimum-app-version?version=", null).GetAwaiter().GetResult();
                lock (TestApp.Store.Gate)
                {
                    // The server did what the stopped calls asked: undone for the other tests.
                    TestApp.Store.Parents.Single(p => p.Seed.User == Linh).Observations = false;
                    // Removes by RegistrationId every registration of this parent left by the
                    // stopped call.
                    Registrations(Linh).ToList().ForEach(r => TestApp.Store.Registrations.Remove(r.RegistrationId));
                }
            }
        }

        /// <summary>The app's own version against a server's minimum: {0} is the app's version.</summary>
        [Theory]
        [InlineData("{0}", true)]
        [InlineData("{0}.0", true)]
        [InlineData("0.9", true)]
        [InlineData("99.0", false)]
        [InlineData("{0}.1", false)]
        [InlineData("not a version", true)]
        public void The_app_is_new_enough_for_a_minimum_version_up_to_its_own(string minimum, bool newEnough)
        {
            // Version strings are built from this instance's VersionName, so the rows hold
            // whatever the app's version is: "{0}" and "{0}.0" are new enough, "{0}.1" and 99.0
            // are not, and a minimum that cannot be parsed does not block the app.
            var store = new Enhanced.Mobile.Providers.StoreService();

            Assert.Equal(newEnough, store.IsMinimumAppVersion(string.Format(minimum, store.VersionName)));
        }
    }
}
