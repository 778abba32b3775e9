/*
 * Holds one contact for a details screen, taken from the family-service model passed to
 * Initialise, and offers commands to call, email, and open the two modal edit screens. Both edit
 * screens get the same family-service model, and their saves come back through the messaging
 * center. There, handlers that match on contact id replace Contact. Setting Contact also raises
 * changes for the two flags derived from it, so the view re-reads them. Initialise must run before
 * any command or message uses the contact, because the handlers and commands read the stored model
 * and Contact.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Messaging.Models;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    /// <summary>
    /// Shows one contact's details and authorisations, with call, email and the two edit screens.
    /// Edits saved on those screens arrive as messages and replace the shown contact.
    /// </summary>
    public class ContactDetailsViewModel : IViewModel<ContactDetailsParameter>, INotifyPropertyChanged
    {
        private readonly INavigationService _navigationService;
        private readonly IXamarinFormsDevice _device;
        private readonly IAnalyticsReporter _analyticsReporter;
        private readonly IMessagingCenter _messagingCenter;

        /// <summary>
        /// This model is shared with the edit screens. Its Contact is replaced on an authorisation
        /// update, so a later edit starts from current data.
        /// </summary>
        private FamilyServiceContactModel _familyServiceContact;
        private ContactDto _contact;

        public event PropertyChangedEventHandler PropertyChanged;

        public ContactDetailsViewModel(INavigationService navigationService, IXamarinFormsDevice device, IAnalyticsReporter analyticsReporter, IMessagingCenter messagingCenter)
        {
            _navigationService = navigationService;
            _device = device;
            _analyticsReporter = analyticsReporter;
            _messagingCenter = messagingCenter;

            // The edit commands read _familyServiceContact when they run, not when they are built,
            // so they pass whatever model Initialise stored.
            EditCommand = new Command(async () =>
                await _navigationService.PushModalAsync<UpdateContactDetailsViewModel, ContactDetailsParameter>(new ContactDetailsParameter(_familyServiceContact)));
            EditAuthorisationsCommand = new Command(async () =>
                await _navigationService.PushModalAsync<UpdateContactAuthorisationsViewModel, ContactDetailsParameter>(new ContactDetailsParameter(_familyServiceContact)));
            OpenPhoneCommand = new Command<string>(OpenPhone);
            OpenEmailCommand = new Command<string>(OpenEmail);
        }

        public ContactDto Contact
        {
            get => _contact;
            private set
            {
                // Setting the contact it already holds raises nothing, including for the derived
                // flags.
                if (Equals(_contact, value))
                {
                    return;
                }

                _contact = value;
                OnPropertyChanged();
                // Both are read from the contact.
                OnPropertyChanged(nameof(MustNotCollect));
                OnPropertyChanged(nameof(EditAuthorisationsEnabled));
            }
        }

        /// <summary>
        /// This is false when Contact is null, because the null-conditional yields null, which
        /// never equals MustNotCollect.
        /// </summary>
        public bool MustNotCollect => Contact?.KioskAuthorisation == KioskAuthorisation.MustNotCollect;

        /// <summary>
        /// A contact who must not collect has no authorisations to edit.
        /// </summary>
        public bool EditAuthorisationsEnabled => Contact != null && !MustNotCollect;

        public ICommand EditCommand { get; }

        public ICommand EditAuthorisationsCommand { get; }

        public ICommand OpenPhoneCommand { get; }

        public ICommand OpenEmailCommand { get; }

        public void Initialise(ContactDetailsParameter parameters)
        {
            _familyServiceContact = parameters.FamilyServiceContactModel;
            // Contact is set before subscribing, so the handlers always have a contact to compare
            // against.
            Contact = _familyServiceContact.Contact;

            _messagingCenter.Subscribe<FamilyServiceContactModel>(this, MessengerKeys.ContactDetailsUpdated, OnContactDetailsUpdated);
            _messagingCenter.Subscribe<UpdatedContactAuthorisationsMessage>(this, MessengerKeys.ContactAuthorisationsUpdated, OnContactAuthorisationsUpdated);
        }

        private void OnContactDetailsUpdated(FamilyServiceContactModel model)
        {
            // Updates for every contact arrive under the same key, so only a matching contact id
            // replaces the one shown.
            if (model.Contact.ContactId != Contact.ContactId)
            {
                return;
            }

            // Only Contact is replaced here; _familyServiceContact is left as it is.
            Contact = model.Contact;
        }

        private void OnContactAuthorisationsUpdated(UpdatedContactAuthorisationsMessage message)
        {
            if (message.ContactId != Contact.ContactId)
            {
                return;
            }

            // A copy with the new authorisations, so bindings to the old contact see the change;
            // the family-service model keeps it for when the contact is opened again.
            var contact = Contact;
            // Every field but ChildAuthorisations is copied from the shown contact, so a field
            // added to ContactDto must be copied here too, or it is lost on an authorisation
            // update.
            _familyServiceContact.Contact = new ContactDto
            {
                ContactId = contact.ContactId,
                FirstName = contact.FirstName,
                LastName = contact.LastName,
                Relationship = contact.Relationship,
                ContactTypeLabel = contact.ContactTypeLabel,
                KioskAuthorisation = contact.KioskAuthorisation,
                Email = contact.Email,
                Mobile = contact.Mobile,
                HomePhone = contact.HomePhone,
                WorkPhone = contact.WorkPhone,
                HomeAddress = contact.HomeAddress,
                ChildAuthorisations = message.ChildAuthorisations
            };
            Contact = _familyServiceContact.Contact;
        }

        private void OpenPhone(string phoneNumber)
        {
            // A blank number does nothing: no analytics event is sent and no dialler opens.
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return;
            }

            _analyticsReporter.ReportEvent(AnalyticsEventNames.ContactDetailsPhoneTapped);
            // Only spaces are removed; for example "0400 123 456" becomes tel:0400123456. Dashes
            // and brackets stay as typed.
            _device.OpenUri(new Uri($"tel:{phoneNumber.Replace(" ", string.Empty)}"));
        }

        private void OpenEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return;
            }

            _analyticsReporter.ReportEvent(AnalyticsEventNames.ContactDetailsEmailTapped);
            // The address is only trimmed, not encoded, before it goes after mailto:.
            _device.OpenUri(new Uri($"mailto:{email.Trim()}"));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
