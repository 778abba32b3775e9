/*
 * Drives the centre screens end to end: adding a first centre from the welcome page, the linked
 * centres' cards with phone and email actions, searching, and adding another centre from the list.
 * The helpers sign in and open the centres list through the drawer, type a term and press search,
 * and collect visible label texts. Checks read the shared store under its Gate lock and look at
 * the last intent handed to the activity stack.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Enhanced.Mobile.Android.Views;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.Pages.Centres;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Tests.Android;
using MvvmCross;
using Xamarin.Forms;
using Xunit;

namespace Enhanced.Mobile.Tests.Jobs
{
    public class CentresTests
    {
        private const string Sam = "sam.taylor@example.com";

        /// <summary>
        /// The only test that links Sam (who has no centre in the seed), so it alone meets the
        /// welcome page.
        /// </summary>
        [Fact]
        public void A_parent_without_a_centre_adds_one_from_welcome_and_finds_it_in_the_list_and_services()
        {
            var welcome = SignInWithoutCentre();

            welcome.FindByName<Button>("AddCentreButton").SendClicked();
            // The term must match exactly one centre, which is then selected to open the add page.
            var list = Search(TestApp.WaitFor(TestApp.Shown<SearchCentresPage>, "centre search"), "brunswick");
            list.SelectedItem = TestApp.WaitFor(() => list.ItemsSource.Cast<object>().SingleOrDefault(), "search result");

            var add = TestApp.WaitFor(TestApp.Shown<AddCentrePage>, "add centre page");
            Assert.Contains("Little Acorns Brunswick", Texts(add));
            // The add button is the page's only button without a Command, so it is found that way.
            // Clicking it links the centre to the parent.
            TestApp.All(add).OfType<Button>().Single(b => b.Command == null).SendClicked();

            var success = TestApp.WaitFor(TestApp.Shown<CentreSuccessPage>, "success page");
            Assert.Contains("Little Acorns Brunswick", Texts(success));
            lock (TestApp.Store.Gate)
            {
                // After linking, the store must hold exactly service 101 for this parent.
                Assert.Equal(new[] { 101 }, TestApp.Store.ServicesOf(TestApp.Store.Parent(Sam)));
            }

            success.FindByName<Button>("CloseButton").SendClicked();
            var home = TestApp.WaitFor(TestApp.Shown<HomePage>, "home page");
            // The user service's FamilyServices must already include the new centre when home
            // shows, with no second sign-in.
            Assert.Equal(new[] { "Little Acorns Brunswick" }, Mvx.IoCProvider.Resolve<IUserService>().FamilyServices.Select(s => s.Service.ServiceName));

            ((HomeViewModel)home.BindingContext).MenuItems.Single(m => m.MenuTitle == "Centres").MenuCommand.Execute(null);
            var centres = TestApp.WaitFor(TestApp.Shown<CentreDetailListingPage>, "centres list");
            // Waits for the first card to load before comparing the names.
            TestApp.WaitFor(() => centres.ViewModel.CenterDetails.FirstOrDefault(), "centre card");
            Assert.Equal(new[] { "Little Acorns Brunswick" }, centres.ViewModel.CenterDetails.Select(c => c.Name));
        }

        [Fact]
        public void A_parent_sees_a_card_per_linked_centre_and_calls_and_emails_one()
        {
            var centres = OpenCentres();

            // Skip(1).FirstOrDefault stays null until a second card exists, so this waits for both
            // linked centres.
            TestApp.WaitFor(() => centres.ViewModel.CenterDetails.Skip(1).FirstOrDefault(), "two centre cards");
            // Texts from both cards are gathered together, so the address, phone and email checks
            // can come from either card.
            var shown = Texts(centres).ToList();
            Assert.Contains("Little Acorns Brunswick", shown);
            Assert.Contains("40 Bell Street", shown);
            Assert.Contains("Coburg VIC 3058", shown);
            Assert.Contains("03 9000 0102", shown);
            Assert.Contains("coburg@littleacorns.example", shown);
            Assert.True(centres.FindByName<Button>("AddCentresButton").IsVisible);

            var buttons = TestApp.All(centres).OfType<Button>().ToList();
            // Last picks the final card's button bound to each command. Each tap must leave the
            // matching tel: or mailto: intent as the latest external intent.
            buttons.Last(b => b.Command == centres.ViewModel.OpenPhoneCommand).SendClicked();
            Assert.Equal("tel:0390000102", ActivityStack.ExternalIntents.Last().Data.ToString());
            buttons.Last(b => b.Command == centres.ViewModel.OpenEmailCommand).SendClicked();
            Assert.Equal("mailto:coburg@littleacorns.example", ActivityStack.ExternalIntents.Last().Data.ToString());
        }

        /// <summary>
        /// Each search replaces the last one's results; a blank term searches nothing, and only a
        /// search that finds nothing shows the couldn't-match message.
        /// </summary>
        [Fact]
        public void Searching_replaces_the_results_and_only_a_search_without_match_says_so()
        {
            var search = OpenSearchFromCentres();
            // The couldn't-match message's parent view is the element whose visibility is checked.
            var couldntMatch = TestApp.All(search).OfType<Label>().Single(l => l.Text == "Couldn't match").Parent as View;

            var list = Search(search, "   ");
            Assert.Empty(list.ItemsSource.Cast<object>());
            Assert.False(couldntMatch.IsVisible);

            Search(search, "little acorns");
            // A term that matches two centres fills the list; waiting on the second item confirms
            // the results arrived.
            TestApp.WaitFor(() => list.ItemsSource.Cast<object>().Skip(1).FirstOrDefault(), "two results");

            Search(search, "nowhere");
            // After a search with no match, the message shows and the two earlier results are
            // gone.
            TestApp.WaitFor(() => couldntMatch.IsVisible ? couldntMatch : null, "couldn't-match message");
            Assert.Empty(list.ItemsSource.Cast<object>());

            // The postcode term padded with spaces must still find exactly one centre and hide the
            // message again.
            Search(search, " 3058 ");
            TestApp.WaitFor(() => list.ItemsSource.Cast<object>().SingleOrDefault(), "the Coburg result");
            Assert.False(couldntMatch.IsVisible);
        }

        [Fact]
        public void Adding_a_centre_from_the_list_offers_to_add_another_which_searches_again()
        {
            var list = Search(OpenSearchFromCentres(), "coburg");
            list.SelectedItem = TestApp.WaitFor(() => list.ItemsSource.Cast<object>().SingleOrDefault(), "search result");
            var add = TestApp.WaitFor(TestApp.Shown<AddCentrePage>, "add centre page");
            TestApp.All(add).OfType<Button>().Single(b => b.Command == null).SendClicked();

            var success = TestApp.WaitFor(TestApp.Shown<CentreSuccessPage>, "success page");
            success.FindByName<Button>("AddAnotherCentreButton").SendClicked();

            // Only a search page other than the one holding the first list counts, so the wait
            // proves a new search was opened.
            var again = TestApp.WaitFor(() => TestApp.Shown<SearchCentresPage>() is SearchCentresPage page && page != list.Parent ? page : null, "a new centre search");
            // The new search starts with an empty result list.
            Assert.Empty(again.FindByName<ListView>("CentresList").ItemsSource.Cast<object>());
            lock (TestApp.Store.Gate)
            {
                // Already linked to both: linking again changes nothing.
                Assert.Equal(new[] { 101, 102 }, TestApp.Store.ServicesOf(TestApp.Store.Parent(SignInTests.Parent)).OrderBy(s => s));
            }
        }

        private static CentreDetailListingPage OpenCentres()
        {
            SignInTests.SignInToHome();
            // The drawer activity on top owns the command that opens the centres list; posting the
            // command runs it on the main loop.
            var drawer = (DrawerView)ActivityStack.Top;
            MainLoop.Post(() => drawer.ViewModel.ShowCentreDetailListingCommand.Execute(null));
            return TestApp.WaitFor(TestApp.Shown<CentreDetailListingPage>, "centres list");
        }

        private static SearchCentresPage OpenSearchFromCentres()
        {
            OpenCentres().FindByName<Button>("AddCentresButton").SendClicked();
            return TestApp.WaitFor(TestApp.Shown<SearchCentresPage>, "centre search");
        }

        /// <summary>Types the term into the search bar and presses search, as a person would.</summary>
        private static ListView Search(SearchCentresPage page, string term)
        {
            var bar = page.FindByName<SearchBar>("SearchBar");
            bar.Text = term;
            // The search runs on OnSearchButtonPressed. RunUntilIdle lets queued work finish
            // before the list is returned, though results that arrive later still need a WaitFor.
            bar.OnSearchButtonPressed();
            MainLoop.RunUntilIdle();
            return page.FindByName<ListView>("CentresList");
        }

        /// <summary>Signs Sam in, signing out whoever the app has signed in, and gives the welcome page.</summary>
        private static WelcomePage SignInWithoutCentre()
        {
            // Signs in on top of StartSignedOut's result; SignIn must return null for this
            // account.
            Assert.Null(TestApp.SignIn(SignInTests.StartSignedOut(), Sam, "Welcome#2024"));
            return TestApp.WaitFor(TestApp.Shown<WelcomePage>, "welcome page");
        }

        /// <summary>
        /// Only each label's own IsVisible is checked, not its parents', unlike the Showing walk
        /// used for contacts.
        /// </summary>
        private static IEnumerable<string> Texts(Element element) => TestApp.All(element).OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text);
    }
}
