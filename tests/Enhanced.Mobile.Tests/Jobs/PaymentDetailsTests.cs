/*
 * Drives the app through the drawer's Payment Details entry in both layouts chosen by the
 * FilterBillingDetailsByCenter toggle: the older list of saved payment methods and the per-centre
 * billing listing with its direct-debit set-up. Each test signs in through OpenPaymentDetails,
 * waits for pages with TestApp.WaitFor and posts UI actions to MainLoop so they run on the app's
 * loop. Hosted payment pages are exercised by Browse, which fetches the WebView's address itself
 * and hands the redirect back as a Navigating event. BillingSucceeds sets the server's outcome,
 * and every test that turns it on turns it off again in a finally block. xUnit builds a new
 * instance per test and calls Dispose afterwards, which puts the toggle back to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Enhanced.Mobile.Android.Views;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.Pages.Billing;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Enhanced.Mobile.Tests.Android;
using MvvmCross;
using Xamarin.Forms;
using Xunit;

namespace Enhanced.Mobile.Tests.Jobs
{
    public class PaymentDetailsTests : IDisposable
    {
        /// <summary>
        /// Used only as the centre identifier argument in the phone-number theory at the end.
        /// </summary>
        private static readonly Guid Coburg = new Guid("00000001-0000-0000-0000-000000000102");

        /// <summary>Signs Amelia in and taps Payment Details in the drawer with the given layout.</summary>
        private static void OpenPaymentDetails(bool byCentre)
        {
            SignInTests.SignInToHome();
            // Set after signing in and before the drawer command runs, so the command sees the
            // layout chosen here.
            Mvx.IoCProvider.Resolve<IConfiguration>().FeatureToggles.FilterBillingDetailsByCenter = byCentre;
            var drawer = (DrawerView)ActivityStack.Top;
            // The null-conditional makes a task that has not been created yet count as not ready,
            // so WaitFor keeps polling until the drawer's check has finished and it gets the
            // drawer back.
            TestApp.WaitFor(() => drawer.ViewModel.InitializeTask?.IsCompleted == true ? drawer : null, "the drawer's check for payment methods");
            // Posted rather than run here so the command executes on the main loop that the pages
            // are driven by.
            MainLoop.Post(() => drawer.ViewModel.ShowPaymentDetailsCommand.Execute(null));
        }

        /// <summary>
        /// Plays the browser's part for a page's WebView: loads its address without following the
        /// redirect and raises Navigating with where the hosted page sent it. Gives that address,
        /// or null when the page answered with content.
        /// </summary>
        private static string Browse(WebView browser)
        {
            // Polls until the page has given the WebView a URL source; an HTML source or no source
            // yields null and the wait goes on.
            var url = TestApp.WaitFor(() => (browser.Source as UrlWebViewSource)?.Url, "hosted page");
            // With auto-redirect off, the redirect response and its Location header come back
            // instead of being followed.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var answer = http.GetAsync(url).GetAwaiter().GetResult();
            // Only 302 (HttpStatusCode.Redirect) counts; any other status, including 301 or 303,
            // gives null and raises no event.
            if (answer.StatusCode != HttpStatusCode.Redirect)
            {
                return null;
            }

            // OriginalString keeps the Location exactly as the server sent it, which is what the
            // tests compare against the configured redirect addresses.
            var location = answer.Headers.Location.OriginalString;
            // Mimics the WebView starting to navigate to the redirect target; RunUntilIdle then
            // lets the page's handler and whatever it posts finish before the address is returned.
            MainLoop.Post(() => browser.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, browser.Source, location)));
            MainLoop.RunUntilIdle();
            return location;
        }

        /// <summary>
        /// Tells the test server whether its next hosted billing call succeeds. Failure is the
        /// outcome the other tests rely on, so callers that pass true pass false again in a finally
        /// block.
        /// </summary>
        private static void BillingSucceeds(bool succeed)
        {
            using var http = new HttpClient();
            // The base address is joined to the path with no separator, so the variable must end
            // with a slash.
            var server = System.Environment.GetEnvironmentVariable("ENHANCED_SERVER_URL");
            // EnsureSuccessStatusCode makes the test fail at once if the server refuses the
            // switch.
            http.PostAsync(server + "standin/billing?succeed=" + succeed, null).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The lookup runs inside the posted action, when the loop executes it; Single throws
        /// unless exactly one button on the page carries the text.
        /// </summary>
        private static void Click(Element page, string text) =>
            MainLoop.Post(() => TestApp.All(page).OfType<Button>().Single(b => b.Text == text).SendClicked());

        /// <summary>
        /// Waits for PaymentDetails to be non-null, not for HasPaymentDetails, so it also finds a
        /// centre with no direct debit once its details have loaded.
        /// </summary>
        private static BillingDetailViewModel Slide(BillingDetailListingPage listing, string serviceName) =>
            TestApp.WaitFor(() => listing.ViewModel.FamilyServices.ItemsSource?.FirstOrDefault(s => s.ServiceName == serviceName && s.PaymentDetails != null), serviceName + " slide");

        /// <summary>
        /// Tests read this before acting and then Skip that many alerts, so alerts raised by
        /// earlier tests are ignored.
        /// </summary>
        private static int AlertCount => UserDialogs.Alerts.Count;

        /// <summary>Puts the app's layout back to its setting for the tests that follow.</summary>
        public void Dispose()
        {
            // When there is no container there is nothing to restore.
            if (Mvx.IoCProvider != null)
            {
                Mvx.IoCProvider.Resolve<IConfiguration>().FeatureToggles.FilterBillingDetailsByCenter = true;
            }
        }

        /// <summary>The page of the given view model once it shows again (back rebuilds the page).</summary>
        private static TPage ShownAgain<TPage>(object viewModel, string what) where TPage : Page =>
            TestApp.WaitFor(() => TestApp.Shown<TPage>() is TPage page && page.BindingContext == viewModel ? page : null, what);

        [Fact]
        public void The_legacy_list_shows_the_parents_saved_payment_methods()
        {
            OpenPaymentDetails(byCentre: false);

            // The method group is polled until it gives a shown page of that type.
            var list = TestApp.WaitFor(TestApp.Shown<PaymentDetailListingPage>, "payment methods");
            var item = TestApp.WaitFor(() => list.ViewModel.PaymentDetailItems.FirstOrDefault(), "payment method");
            Assert.Equal(5001, item.GatewayAccountId);
            Assert.Equal("Little Acorns Brunswick", item.ServiceName);
            Assert.Equal("A Citizen", item.AccountName);
        }

        [Fact]
        public void Updating_a_payment_method_on_the_hosted_page_returns_to_the_refreshed_list()
        {
            OpenPaymentDetails(byCentre: false);
            var list = TestApp.WaitFor(TestApp.Shown<PaymentDetailListingPage>, "payment methods");
            var item = TestApp.WaitFor(() => list.ViewModel.PaymentDetailItems.FirstOrDefault(), "payment method");
            // Selecting the item is what opens the edit page; it is done on the main loop like a
            // user tap.
            MainLoop.Post(() => list.FindByName<ListView>("ListView").SelectedItem = item);
            var edit = TestApp.WaitFor(TestApp.Shown<Enhanced.Mobile.Forms.Shared.Pages.UpdatePaymentDetailsPage>, "Edit Payment Details");

            // Success is switched on before Browse so the hosted page redirects to the completion
            // address; the finally block switches it off even if the assertion fails.
            BillingSucceeds(true);
            var browser = edit.FindByName<WebView>("TestWebView");
            try
            {
                Assert.Equal("https://www.zalnevel.com.au", Browse(browser));
            }
            finally
            {
                BillingSucceeds(false);
            }

            // A redirect raises Navigating to the completion address once more: no second save and pop.
            MainLoop.Post(() => browser.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, browser.Source, "https://www.zalnevel.com.au")));
            // Back on the same list view model; the two-second run below gives a second save and
            // pop time to happen, and the check after it would then see a different page or none.
            ShownAgain<PaymentDetailListingPage>(list.ViewModel, "the list again");
            MainLoop.RunFor(TimeSpan.FromSeconds(2));
            Assert.Same(list.ViewModel, TestApp.Shown<PaymentDetailListingPage>()?.BindingContext);
            // Reads account 5001's number under Gate, the lock the tests take for every read of
            // the store's accounts.
            string Saved()
            {
                lock (TestApp.Store.Gate)
                {
                    return TestApp.Store.Accounts.Single(a => a.Id == 5001).Number;
                }
            }

            // The item must differ from the old number and equal the number the server saved,
            // which proves the list was fetched again rather than kept.
            TestApp.WaitFor(() => list.ViewModel.PaymentDetailItems.FirstOrDefault(m => m.AccountNumber != item.AccountNumber && m.AccountNumber == Saved()), "the new card");
        }

        [Fact]
        public void The_billing_listing_shows_each_centres_direct_debit_or_its_set_up()
        {
            OpenPaymentDetails(byCentre: true);

            var listing = TestApp.WaitFor(TestApp.Shown<BillingDetailListingPage>, "billing listing");
            var brunswick = Slide(listing, "Little Acorns Brunswick");
            Assert.True(brunswick.HasPaymentDetails);
            Assert.Equal("A Citizen", brunswick.PaymentDetails.AccountName);
            // A centre that already has a direct debit offers no set-up.
            Assert.False(brunswick.CanSetUpDirectDebit);
        }

        /// <summary>
        /// Walks the set-up for Coburg up to the hosted page; gives that page. Coburg must have no
        /// direct debit yet.
        /// </summary>
        private static SavePaymentDetailsPage WalkSetUpToHostedPage()
        {
            OpenPaymentDetails(byCentre: true);
            var listing = TestApp.WaitFor(TestApp.Shown<BillingDetailListingPage>, "billing listing");
            var coburg = Slide(listing, "Little Acorns Coburg");
            // Precondition of the walk: the set-up command is only used when the slide allows it.
            Assert.True(coburg.CanSetUpDirectDebit);
            MainLoop.Post(() => coburg.SetUpDirectDebitCommand.Execute(null));

            // An existing contact fills the form.
            var select = TestApp.WaitFor(TestApp.Shown<SelectBillingContactPage>, "contacts");
            var amelia = TestApp.WaitFor(() => select.ViewModel.Contacts.FirstOrDefault(c => c.FirstName == "Amelia"), "Amelia");
            MainLoop.Post(() => select.FindByName<ListView>("ListView").SelectedItem = amelia);
            var form = TestApp.WaitFor(TestApp.Shown<EditBillingContactPage>, "billing contact form");
            Assert.Equal("Amelia", form.ViewModel.FirstName.Value);
            Assert.Equal(amelia.Email, form.ViewModel.Email.Value);

            // Back, then a new contact: an empty form is refused.
            MainLoop.Post(() => ActivityStack.Top.OnBackPressed());
            select = ShownAgain<SelectBillingContactPage>(select.ViewModel, "contacts again");
            Assert.True(select.FindByName<Button>("UseNewButton").IsVisible);
            Click(select, "Use new contact");
            // Waits for a form other than the first one, since the earlier form may still be
            // reported as shown.
            form = TestApp.WaitFor(() => TestApp.Shown<EditBillingContactPage>() is EditBillingContactPage f && f != form ? f : null, "empty form");
            Assert.Null(form.ViewModel.FirstName.Value);
            // Only the state is filled, so the required fields stay empty and Next must be
            // refused.
            form.ViewModel.State.Value = "VIC";
            Click(form, "Next");
            TestApp.WaitFor(() => form.PopupDetails.IsOpen ? form : null, "validation popup");
            Assert.False(form.ViewModel.IsFormValid);
            Assert.False(form.ViewModel.FirstName.IsValid);
            // The refusal keeps the same form on top; no navigation happened.
            Assert.Same(form, TestApp.Shown<EditBillingContactPage>());
            // The popup's own button is found inside the popup's content and clicked to close it
            // before the fields are filled.
            Click(Telerik.XamarinForms.Primitives.RadPopup.GetPopup(form.Content), form.PopupDetails.ButtonText);

            var vm = form.ViewModel;
            vm.FirstName.Value = "Pat";
            vm.LastName.Value = "Payer";
            vm.PhoneNumber.Value = "0412 345 678";
            vm.Email.Value = "pat.payer@example.com";
            vm.Address.Value = "1 Bell Street";
            vm.Suburb.Value = "Coburg";
            vm.Postcode.Value = "3058";
            Click(form, "Next");

            // Waits until BillingTerms has loaded, not just until the page appears, because the
            // assertions read it.
            var centre = TestApp.WaitFor(() => TestApp.Shown<CentreBillingDetailsPage>() is CentreBillingDetailsPage p && p.ViewModel.BillingTerms != null ? p : null, "centre billing details");
            Assert.Equal("Fees are charged weekly in arrears.", centre.ViewModel.BillingTerms);
            Assert.Equal("Weekly", centre.ViewModel.BillingFrequency);
            Click(centre, "Next");

            var fees = TestApp.WaitFor(TestApp.Shown<FeesAndChargesPage>, "fees and charges");
            // Checks both the fee rows and their order.
            Assert.Equal(new[] { "Bank account", "Visa / Mastercard" }, fees.ViewModel.FeesAndCharges.Select(f => f.FieldName));
            var termsLink = TestApp.All(fees).OfType<Label>().Single(l => l.Text == "Read the full direct debit terms and conditions");
            MainLoop.Post(() => termsLink.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(termsLink));
            var terms = TestApp.WaitFor(TestApp.Shown<TermsAndConditionsPage>, "terms and conditions");
            // The terms page shows HTML content rather than an address, hence the cast to
            // HtmlWebViewSource.
            Assert.Contains("Fees are debited every Friday.", ((HtmlWebViewSource)terms.FindByName<WebView>("Browser").Source).Html);
            MainLoop.Post(() => ActivityStack.Top.OnBackPressed());
            fees = ShownAgain<FeesAndChargesPage>(fees.ViewModel, "fees again");
            MainLoop.Post(() => fees.FindByName<Button>("NextButton").SendClicked());

            // Stops at the hosted page so each caller chooses the server's outcome before browsing
            // it.
            return TestApp.WaitFor(TestApp.Shown<SavePaymentDetailsPage>, "hosted direct-debit page");
        }

        [Fact]
        public void Setting_up_direct_debit_ends_by_default_at_the_failure_redirect_with_an_alert_and_a_new_page()
        {
            // Taken before the walk so only alerts raised by this test are looked at.
            var alerts = AlertCount;
            var save = WalkSetUpToHostedPage();
            var browser = save.FindByName<WebView>("Browser");
            // Recorded so the page can be shown to load a different hosted address after the
            // failure.
            var first = TestApp.WaitFor(() => (browser.Source as UrlWebViewSource)?.Url, "hosted page");

            // BillingSucceeds is not called, so the server takes its failing path and redirects to
            // the configured failure address.
            Assert.Equal(Mvx.IoCProvider.Resolve<IConfiguration>().DirectDebitConfiguration.FailureRedirectUrl, Browse(browser));

            TestApp.WaitFor(() => UserDialogs.Alerts.Skip(alerts).FirstOrDefault(a => a.Message.Contains("error adding payment details")), "the alert");
            // The page stays in place and asks for a fresh hosted address, which must differ from
            // the first.
            TestApp.WaitFor(() => (browser.Source as UrlWebViewSource)?.Url is string u && u != first ? u : null, "a new hosted page");
            Assert.Same(save, TestApp.Shown<SavePaymentDetailsPage>());
            lock (TestApp.Store.Gate)
            {
                // A failed set-up must not leave an account for family 1 and service 102.
                Assert.DoesNotContain(TestApp.Store.Accounts, a => a.FamilyId == 1 && a.ServiceId == 102);
            }
        }

        [Fact]
        public void Setting_up_direct_debit_that_succeeds_shows_the_centres_new_direct_debit()
        {
            var save = WalkSetUpToHostedPage();
            BillingSucceeds(true);
            try
            {
                Assert.Equal(Mvx.IoCProvider.Resolve<IConfiguration>().DirectDebitConfiguration.SuccessRedirectUrl, Browse(save.FindByName<WebView>("Browser")));
                var listing = TestApp.WaitFor(TestApp.Shown<BillingDetailListingPage>, "billing listing");
                // Slide can return the slide before the listing refreshes, so the outer wait keeps
                // asking until HasPaymentDetails turns true.
                var coburg = TestApp.WaitFor(() => Slide(listing, "Little Acorns Coburg") is var s && s.HasPaymentDetails ? s : null, "Coburg's direct debit");
                Assert.Equal("Pat Payer", coburg.PaymentDetails.AccountName);
            }
            finally
            {
                BillingSucceeds(false);
                lock (TestApp.Store.Gate)
                {
                    // Removes the account created here so Coburg has no direct debit again, which
                    // WalkSetUpToHostedPage asserts in later tests.
                    TestApp.Store.Accounts.RemoveAll(a => a.FamilyId == 1 && a.ServiceId == 102);
                }
            }
        }

        /// <summary>
        /// On failure a single alert with the given text is expected; on success no new alert, so
        /// the last skipped-to alert is null.
        /// </summary>
        [Theory]
        [InlineData(false, "There was an error editing payment details. Try again later.")]
        [InlineData(true, null)]
        public void Updating_a_centres_direct_debit_returns_to_the_listing(bool succeed, string alert)
        {
            var alerts = AlertCount;
            OpenPaymentDetails(byCentre: true);
            var listing = TestApp.WaitFor(TestApp.Shown<BillingDetailListingPage>, "billing listing");
            var brunswick = Slide(listing, "Little Acorns Brunswick");
            MainLoop.Post(() => brunswick.UpdatePaymentDetailsCommand.Execute(null));
            var update = TestApp.WaitFor(TestApp.Shown<Enhanced.Mobile.Forms.Shared.Pages.Billing.UpdatePaymentDetailsPage>, "update page");

            BillingSucceeds(succeed);
            try
            {
                // The returned address is not needed; only the page's handling of the redirect
                // matters.
                Browse(update.FindByName<WebView>("TestWebView"));
            }
            finally
            {
                BillingSucceeds(false);
            }

            ShownAgain<BillingDetailListingPage>(listing.ViewModel, "the listing again");
            // Skip(alerts) drops alerts from earlier tests; with none new, LastOrDefault gives
            // null, matching the success row.
            Assert.Equal(alert, UserDialogs.Alerts.Skip(alerts).LastOrDefault()?.Message);
            if (succeed)
            {
                string number;
                lock (TestApp.Store.Gate)
                {
                    // Read under the lock, then waited on outside it, so the lock is not held
                    // while the loop runs.
                    number = TestApp.Store.Accounts.Single(a => a.Id == 5001).Number;
                }

                TestApp.WaitFor(() => brunswick.PaymentDetails?.AccountNumber == number ? brunswick : null, "the refreshed slide");
            }
        }

        [Theory]
        [InlineData("0400 000 001", "03 9000 0001", "03 9000 0002", "0400 000 001")]
        [InlineData(" ", "03 9000 0001", "03 9000 0002", "03 9000 0001")]
        [InlineData(null, null, "03 9000 0002", "03 9000 0002")]
        [InlineData(null, "", null, null)]
        public void The_billing_form_takes_the_contacts_mobile_then_home_then_work_phone(string mobile, string home, string work, string expected)
        {
            // Traced through the rows: a blank mobile (" ") is passed over for the home phone,
            // null mobile and home fall through to the work phone, and an empty home with no work
            // phone gives null.
            var contact = new ContactDto { Mobile = mobile, HomePhone = home, WorkPhone = work };

            Assert.Equal(expected, new EditBillingContactParameters(1, Coburg, 102, Guid.Empty, null, contact).PhoneNumber);
        }
    }
}
