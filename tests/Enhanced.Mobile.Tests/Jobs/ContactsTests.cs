/*
 * Drives the family contacts screens end to end: per-service contact slides, a contact's details
 * and authorisations tabs, editing details with validation, and editing collection authorisations.
 * The helpers open the listing from the home tile and wait for every slide to load, select a
 * contact by first name, and find an entry by the value its view model property holds. Asserts
 * compare what the page shows with what the store kept, read under Gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Shared.Controls.Contacts;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using Enhanced.Mobile.Tests.Android;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xunit;

namespace Enhanced.Mobile.Tests.Jobs
{
    /// <summary>
    /// J16-J19: family contacts from the Home tile, a contact's details and authorisations, and
    /// the two edit screens, against the server stand-in. Each test edits a contact no other test
    /// touches: Ben (details), Margaret (authorisations), Rex (must not collect, read only).
    /// </summary>
    public class ContactsTests
    {

        /// <summary>The texts of the labels that show: each one and all its parents visible.</summary>
        private static IEnumerable<string> Texts(Element element) => TestApp.All(element).OfType<Label>().Where(Showing).Select(l => l.Text);

        /// <summary>
        /// Walks up the parents. A null parent ends the walk as shown, an element that is not a
        /// VisualElement counts as visible, and any hidden VisualElement on the way up hides the
        /// label. Because &amp;&amp; binds tighter than ||, it reads as null, or (visible here and
        /// parents shown).
        /// </summary>
        private static bool Showing(Element element) => element == null || (!(element is VisualElement v) || v.IsVisible) && Showing(element.Parent);

        /// <summary>
        /// The view must carry exactly one tap recognizer, and the tap is sent to it.
        /// </summary>
        private static void Tap(View view) => ((TapGestureRecognizer)view.GestureRecognizers.Single()).SendTapped(view);

        private static ContactDto Kept(string firstName)
        {
            lock (TestApp.Store.Gate)
            {
                // Returns the first contact with that first name across all families, as the store
                // holds it.
                return TestApp.Store.Families.SelectMany(f => f.Contacts).First(c => c.FirstName == firstName);
            }
        }

        /// <summary>Home's Contacts tile, then waits for every slide's contacts.</summary>
        private static ContactListingPage OpenContacts()
        {
            var home = SignInTests.SignInToHome();
            ((HomeViewModel)home.BindingContext).MenuItems.Single(m => m.MenuTitle == "Contacts").MenuCommand.Execute(null);
            var page = TestApp.WaitFor(TestApp.Shown<ContactListingPage>, "contacts page");
            var slides = ((ContactListingViewModel)page.BindingContext).FamilyServices;
            // ItemsSource can be null before loading, and ?. with == true treats that as not
            // ready. Every slide must stop loading and hold at least one contact.
            TestApp.WaitFor(() => slides.ItemsSource?.All(s => !s.IsLoading && s.Contacts.Any()) == true ? slides : null, "contacts");
            return page;
        }

        /// <summary>Taps the contact in the slide's list, as a person would.</summary>
        private static ContactDetailsPage OpenContact(ContactListingPage listing, string firstName)
        {
            // Only a visible list is used, so the selection lands on the slide being shown.
            var list = TestApp.All(listing).OfType<ListView>().First(l => l.IsVisible);
            list.SelectedItem = ((IEnumerable<object>)list.ItemsSource).Cast<FamilyServiceContactModel>().Single(c => c.Contact.FirstName == firstName);
            // The shown details page must belong to that contact, so an earlier details page still
            // on top does not count.
            return TestApp.WaitFor(() => TestApp.Shown<ContactDetailsPage>() is ContactDetailsPage p && p.ViewModel.Contact.FirstName == firstName ? p : null, firstName + "'s details");
        }

        private static void Click(Element page, string text) => TestApp.All(page).OfType<Button>().First(b => b.Text == text && Showing(b)).SendClicked();

        private static UpdateContactDetailsPage EditDetails(ContactDetailsPage details)
        {
            // The edit button is the only button inside the details control.
            TestApp.All(TestApp.All(details).OfType<ContactDetailControl>().Single()).OfType<Button>().Single().SendClicked();
            return TestApp.WaitFor(TestApp.Shown<UpdateContactDetailsPage>, "edit details page");
        }

        /// <summary>The entry that shows the edit view model's property (found by its text).</summary>
        private static Entry Field(UpdateContactDetailsPage page, string property)
        {
            // Reads the named ValidatableProperty by reflection and finds the single entry whose
            // text equals its value. The values of the fields looked up must therefore differ, or
            // Single throws.
            var value = ((ValidatableProperty<string>)page.ViewModel.GetType().GetProperty(property).GetValue(page.ViewModel)).Value;
            return TestApp.All(page).OfType<Entry>().Single(e => e.Text == value);
        }

        [Fact]
        public void A_parent_sees_contacts_per_service_and_family_and_calls_one_from_the_details()
        {
            var listing = OpenContacts();

            var slides = ((ContactListingViewModel)listing.BindingContext).FamilyServices.ItemsSource;
            // Slides are compared as family name plus service name, in order.
            Assert.Equal(new[] { "Citizen Little Acorns Brunswick", "Citizen Little Acorns Coburg" }, slides.Select(s => s.FamilyName + " " + s.ServiceName));
            Assert.Contains("Little Acorns Brunswick", Texts(listing));
            // Full names are sorted before comparing, so the list's own order does not matter.
            Assert.Equal(new[] { "Amelia Citizen", "Ben Citizen", "Margaret Jones", "Rex Stone" }, slides[0].Contacts.Select(c => c.Contact.FullName).OrderBy(n => n));

            var details = OpenContact(listing, "Margaret");
            var shown = Texts(details).ToList();
            foreach (var text in new[] { "Margaret Jones", "Grandparent", "Unit 2", "18 Park Street", "Fitzroy VIC 3065", "03 9333 4444" })
            {
                Assert.Contains(text, shown);
            }

            Assert.DoesNotContain("Olivia Citizen", Texts(details));
            Tap(TestApp.All(details).OfType<TabViewHeaderItem>().Single(h => h.Text == "AUTHORISATIONS"));
            // The authorised child's name only shows after the AUTHORISATIONS header is tapped.
            Assert.Contains("Olivia Citizen", Texts(details));

            Tap(TestApp.All(details).OfType<Label>().Single(l => l.Text == "03 9333 4444"));
            // Tapping the phone label hands over a tel: intent with the spaces removed, so 03 9333
            // 4444 becomes tel:0393334444.
            Assert.Equal("tel:0393334444", ActivityStack.ExternalIntents.Last().Data.ToString());
        }

        [Fact]
        public void A_changed_phone_number_and_address_are_kept_by_the_server_and_shown_again()
        {
            var details = OpenContact(OpenContacts(), "Ben");
            var edit = EditDetails(details);
            Field(edit, "Mobile").Text = "0499 111 222";
            Field(edit, "Address").Text = "7 Lygon Street";

            Click(edit, "Save");

            // Waits until the edit page is gone and the details page is shown again.
            TestApp.WaitFor(() => TestApp.Shown<UpdateContactDetailsPage>() == null ? TestApp.Shown<ContactDetailsPage>() : null, "details page after saving");
            Assert.Equal(AppResources.UpdateContactDetails_Save_SuccessMesage, UserDialogs.Alerts.Last().Message);
            // The suburb was not edited, so it must keep its stored value alongside the changed
            // mobile and address.
            Assert.Equal(("0499 111 222", "7 Lygon Street", "Brunswick"), (Kept("Ben").Mobile, Kept("Ben").HomeAddress.Address, Kept("Ben").HomeAddress.Suburb));

            // Reopening from home must show the new values again.
            var reopened = Texts(OpenContact(OpenContacts(), "Ben")).ToList();
            Assert.Contains("0499 111 222", reopened);
            Assert.Contains("7 Lygon Street", reopened);
        }

        [Theory]
        [InlineData("LastName", " ", "UpdateContactDetails_FormValidationErrorTitle")]
        [InlineData("Postcode", "30560", "UpdateContactDetails_FormValidationErrorTitle")]
        [InlineData("Postcode", "30a6", "UpdateContactDetails_FormValidationErrorTitle")]
        [InlineData("Email", "ben@", "UpdateContactDetails_FormValidationErrorTitle")]
        [InlineData("Mobile", "", "UpdateContactDetails_PhoneValidationErrorTitle")]
        public void An_invalid_form_is_refused_with_its_message_and_nothing_is_saved(string field, string value, string title)
        {
            var edit = EditDetails(OpenContact(OpenContacts(), "Ben"));
            // Snapshots the stored fields the cases touch, so the final check proves nothing was
            // written.
            var before = (Kept("Ben").LastName, Kept("Ben").Mobile, Kept("Ben").HomeAddress.PostCode, Kept("Ben").Email);
            // Each case breaks one field: a blank last name, a postcode that is too long or
            // contains a letter, an incomplete email, or a cleared mobile, which expects the phone
            // title instead.
            Field(edit, field).Text = value;

            Click(edit, "Save");
            // RunUntilIdle lets validation run and the popup open before they are checked.
            MainLoop.RunUntilIdle();

            Assert.True(edit.PopupDetails.IsOpen);
            // The expected title is looked up by resource name on AppResources, so each case names
            // the resource it expects.
            Assert.Equal(typeof(AppResources).GetProperty(title).GetValue(null), edit.PopupDetails.Title);
            Assert.Same(edit, TestApp.Shown<UpdateContactDetailsPage>());
            Assert.Equal(before, (Kept("Ben").LastName, Kept("Ben").Mobile, Kept("Ben").HomeAddress.PostCode, Kept("Ben").Email));
        }

        [Fact]
        public void A_refused_save_keeps_the_picked_relationship_and_state_and_the_next_save_goes_through()
        {
            var edit = EditDetails(OpenContact(OpenContacts(), "Ben"));
            // Relationship and State are kept aside to check that they survive the refused save.
            var picked = (Relationship: edit.ViewModel.Relationship.Value, State: edit.ViewModel.State.Value);
            var firstName = Field(edit, "FirstName");
            firstName.Text = "";
            Click(edit, "Save");
            MainLoop.RunUntilIdle();
            Assert.True(edit.PopupDetails.IsOpen);
            // Closes the popup by the popup's own button text, searched inside the popup attached
            // to the page content.
            Click(RadPopup.GetPopup(edit.Content), edit.PopupDetails.ButtonText);

            Assert.Equal(picked, (edit.ViewModel.Relationship.Value, edit.ViewModel.State.Value));
            firstName.Text = "Ben";
            Click(edit, "Save");
            TestApp.WaitFor(() => TestApp.Shown<UpdateContactDetailsPage>() == null ? TestApp.Shown<ContactDetailsPage>() : null, "details page after saving");
            // The second save stores the restored first name together with the same relationship
            // and state.
            Assert.Equal(("Ben", picked.Relationship, picked.State), (Kept("Ben").FirstName, Kept("Ben").Relationship, Kept("Ben").HomeAddress.State));
        }

        [Fact]
        public void A_changed_collection_authorisation_shows_on_the_details_page_and_is_kept()
        {
            var details = OpenContact(OpenContacts(), "Margaret");
            var jack = Kept("Margaret").ChildAuthorisations.Single(a => a.ChildName.StartsWith("Jack"));
            // The new collection value is the opposite of the stored one, so the test always
            // changes something whatever an earlier run left.
            var collection = !jack.Collection;
            Tap(TestApp.All(details).OfType<TabViewHeaderItem>().Single(h => h.Text == "AUTHORISATIONS"));
            Click(details, "Edit");
            var edit = TestApp.WaitFor(TestApp.Shown<UpdateContactAuthorisationsPage>, "edit authorisations page");

            // Index 1 is the collection switch.
            Switches(edit, "Jack")[1].IsToggled = collection;
            Click(edit, "Save");

            TestApp.WaitFor(() => TestApp.Shown<UpdateContactAuthorisationsPage>() == null ? TestApp.Shown<ContactDetailsPage>() : null, "details page after saving");
            // The details page's switch shows the saved value, and the store has kept the same
            // value.
            Assert.Equal(collection, Switches(details, "Jack")[1].IsToggled);
            Assert.Equal(collection, Kept("Margaret").ChildAuthorisations.Single(a => a.ChildId == jack.ChildId).Collection);
        }

        [Fact]
        public void A_contact_who_must_not_collect_shows_the_banner_and_no_edit()
        {
            var details = OpenContact(OpenContacts(), "Rex");
            Tap(TestApp.All(details).OfType<TabViewHeaderItem>().Single(h => h.Text == "AUTHORISATIONS"));

            Assert.Contains(AppResources.Authorisations_MustNotCollectDescription, Texts(details));
            Assert.DoesNotContain("Olivia Citizen", Texts(details));
            // No Edit button may be showing for this contact, though a hidden one may exist.
            Assert.DoesNotContain(TestApp.All(details).OfType<Button>(), b => b.Text == "Edit" && Showing(b));
        }

        /// <summary>The child's four switches: emergency, collection, medical, excursion.</summary>
        private static Switch[] Switches(Element page, string childName)
        {
            // The child's card is the first StackLayout with a direct label starting with the
            // child's name; its switches are returned in tree order.
            var card = TestApp.All(TestApp.All(page).OfType<ContactAuthorisationsControl>().Single())
                .OfType<StackLayout>().First(s => s.Children.OfType<Label>().Any(l => l.Text.StartsWith(childName)));
            return TestApp.All(card).OfType<Switch>().ToArray();
        }
    }
}
