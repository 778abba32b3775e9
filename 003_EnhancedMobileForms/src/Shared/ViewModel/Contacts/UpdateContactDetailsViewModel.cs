/*
 * Backs the modal form that edits one contact. Initialise copies the contact from the shared
 * family-service model into validatable fields. UpdateContact validates, sends the details to the
 * parents service, replaces the model's contact and broadcasts the model under the
 * contact-details-updated key. Validation clears every field's error, runs ContactValidator
 * against this object and marks the first error for each field. It then adds a phone format check
 * and, separately, runs the at-least-one-phone rule set for the group flag. The relationship
 * choices are the humanised names of the ContactRelationship values, plus the contact's own value
 * when it isn't one of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Dto.Centres;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Controls;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using FluentValidation;
using FluentValidation.Results;
using Humanizer;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    /// <summary>
    /// Edits one contact's details. UpdateContact validates the form with ContactValidator (and the
    /// phone numbers' format) and saves only a valid form.
    /// </summary>
    public class UpdateContactDetailsViewModel : IViewModel<ContactDetailsParameter>, IValidateable, INotifyPropertyChanged
    {
        /// <summary>
        /// This must match a rule set name in ContactValidator. FluentValidation's plain Validate
        /// call skips rule sets, so this one is asked for by name.
        /// </summary>
        private const string AtLeastOnePhoneNumberRuleSet = "AtLeastOnePhoneNumber";

        private readonly IParentsService _parentsService;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IAnalyticsReporter _analyticsReporter;
        /// <summary>
        /// Both validators are created per view model and keep no form data; _validator reads the
        /// fields from this object.
        /// </summary>
        private readonly ContactValidator _validator = new ContactValidator();
        private readonly PhoneNumberOrEmptyValidator _phoneNumberValidator = new PhoneNumberOrEmptyValidator();
        public readonly INavigationService NavigationService;

        private FamilyServiceContactModel _familyServiceContact;
        private string _fullName;
        private string _building;
        private bool _isLoading;
        /// <summary>
        /// Both flags start true, so an untouched form shows no errors.
        /// </summary>
        private bool _isFormValid = true;
        private bool _isPhoneNumberGroupValid = true;
        private IList<string> _relationshipOptions;

        public event PropertyChangedEventHandler PropertyChanged;

        public UpdateContactDetailsViewModel(
            IParentsService parentsService, INavigationService navigationService, IMessagingCenter messagingCenter, IAnalyticsReporter analyticsReporter)
        {
            _parentsService = parentsService;
            NavigationService = navigationService;
            _messagingCenter = messagingCenter;
            _analyticsReporter = analyticsReporter;

            // Each enum value is humanised in title case, so a member named SomeValue would read
            // "Some Value". The order follows the enum's underlying values.
            RelationshipOptions = Enum.GetValues(typeof(ContactRelationship))
                .Cast<ContactRelationship>()
                .Select(relationship => relationship.Humanize(LetterCasing.Title))
                .ToList();
        }

        /// <summary>
        /// Each field keeps its own Value, IsValid and ErrorMessage. The rules read Value, and
        /// Validate writes the other two.
        /// </summary>
        public ValidatableProperty<string> FirstName { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> LastName { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Relationship { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Mobile { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Home { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Work { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Email { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Address { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Suburb { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> State { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Postcode { get; } = new ValidatableProperty<string>();

        /// <summary>
        /// Optional and never validated, so it is a plain string.
        /// </summary>
        public string Building
        {
            get => _building;
            set
            {
                if (string.Equals(_building, value, StringComparison.Ordinal))
                {
                    return;
                }

                _building = value;
                OnPropertyChanged();
            }
        }

        public string FullName
        {
            get => _fullName;
            private set
            {
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fullName = value;
                OnPropertyChanged();
            }
        }

        public IList<string> RelationshipOptions
        {
            get => _relationshipOptions;
            private set
            {
                if (Equals(_relationshipOptions, value))
                {
                    return;
                }

                _relationshipOptions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A fixed list of state codes for the address picker; Validate doesn't check State against
        /// it.
        /// </summary>
        public IList<string> StateOptions { get; } = new List<string> { "ACT", "NSW", "NT", "QLD", "SA", "TAS", "VIC", "WA" };

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The outcome of the last validation of the whole form; true until the first one.
        /// </summary>
        public bool IsFormValid
        {
            get => _isFormValid;
            private set
            {
                if (_isFormValid == value)
                {
                    return;
                }

                _isFormValid = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// False when the last validation found no phone number at all.
        /// </summary>
        public bool IsPhoneNumberGroupValid
        {
            get => _isPhoneNumberGroupValid;
            private set
            {
                if (_isPhoneNumberGroupValid == value)
                {
                    return;
                }

                _isPhoneNumberGroupValid = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposed through IValidateable; it is the same instance that Validate uses.
        /// </summary>
        public IValidator Validator => _validator;

        public void Initialise(ContactDetailsParameter parameters)
        {
            _familyServiceContact = parameters.FamilyServiceContactModel;
            var contact = _familyServiceContact.Contact;

            FullName = contact.FullName;
            FirstName.Value = contact.FirstName;
            LastName.Value = contact.LastName;
            Relationship.Value = contact.Relationship;
            Mobile.Value = contact.Mobile;
            Home.Value = contact.HomePhone;
            Work.Value = contact.WorkPhone;
            Email.Value = contact.Email;
            // A contact with no HomeAddress starts with all address fields null.
            Building = contact.HomeAddress?.Building;
            Address.Value = contact.HomeAddress?.Address;
            Suburb.Value = contact.HomeAddress?.Suburb;
            State.Value = contact.HomeAddress?.State;
            Postcode.Value = contact.HomeAddress?.PostCode;

            // A relationship the centre recorded in its own words stays selectable.
            if (!string.IsNullOrEmpty(contact.Relationship) && !RelationshipOptions.Contains(contact.Relationship))
            {
                // A new list is assigned rather than added to, so the setter raises
                // PropertyChanged and the picker sees the extra entry. Contains is case-sensitive,
                // so a value that differs from an option only in case is added too.
                RelationshipOptions = RelationshipOptions.Concat(new[] { contact.Relationship }).ToList();
            }
        }

        /// <summary>
        /// Returns false, saving nothing, when the form is invalid. Otherwise saves the details,
        /// hands the updated contact to the screens that show it and returns true. A failed save
        /// throws.
        /// </summary>
        public async Task<bool> UpdateContact()
        {
            // Validation runs before IsLoading is set, so an invalid form never shows the loading
            // state.
            if (!Validate())
            {
                return false;
            }

            try
            {
                // This is set inside the try, so the finally clears it even when the save throws.
                IsLoading = true;

                // Building is sent as entered, and an address object is always sent, even when
                // every field is empty.
                var updateContact = new UpdateContactDto
                {
                    FirstName = FirstName.Value,
                    LastName = LastName.Value,
                    Relationship = Relationship.Value,
                    Email = Email.Value,
                    Mobile = Mobile.Value,
                    HomePhone = Home.Value,
                    WorkPhone = Work.Value,
                    HomeAddress = new AddressDto
                    {
                        Building = Building,
                        Address = Address.Value,
                        Suburb = Suburb.Value,
                        State = State.Value,
                        PostCode = Postcode.Value
                    }
                };

                // The ids come from the shared model. The contact id is read from its Contact
                // before that contact is replaced below.
                await _parentsService.UpdateContact(
                    _familyServiceContact.ProviderId,
                    _familyServiceContact.ServiceId,
                    _familyServiceContact.FamilyId,
                    _familyServiceContact.Contact.ContactId,
                    updateContact,
                    CancellationToken.None);

                // The event is reported only after the service call returns without throwing.
                _analyticsReporter.ReportEvent(AnalyticsEventNames.ContactDetailsUpdatedTapped);

                // A new contact object, so views bound to the old one see the change.
                var contact = _familyServiceContact.Contact;
                // ContactId, ContactTypeLabel, KioskAuthorisation and ChildAuthorisations are kept
                // from the old contact because this form doesn't edit them. Everything else comes
                // from what was sent.
                _familyServiceContact.Contact = new ContactDto
                {
                    ContactId = contact.ContactId,
                    FirstName = updateContact.FirstName,
                    LastName = updateContact.LastName,
                    Relationship = updateContact.Relationship,
                    ContactTypeLabel = contact.ContactTypeLabel,
                    KioskAuthorisation = contact.KioskAuthorisation,
                    Email = updateContact.Email,
                    Mobile = updateContact.Mobile,
                    HomePhone = updateContact.HomePhone,
                    WorkPhone = updateContact.WorkPhone,
                    HomeAddress = updateContact.HomeAddress,
                    ChildAuthorisations = contact.ChildAuthorisations
                };
                // FullName is recomputed from the new contact so the heading follows the saved
                // names.
                FullName = _familyServiceContact.Contact.FullName;

                // The shared model itself is sent. The details screen matches it by contact id,
                // and the listing screen matches it by family and service.
                _messagingCenter.Send(_familyServiceContact, MessengerKeys.ContactDetailsUpdated);

                return true;
            }
            finally
            {
                // The exception from a failed save still reaches the caller after this runs.
                IsLoading = false;
            }
        }

        private bool Validate()
        {
            // The keys are property names, which ShowErrors matches against the part of each
            // error's property path before the first dot.
            var properties = new Dictionary<string, ValidatableProperty<string>>
            {
                { nameof(FirstName), FirstName },
                { nameof(LastName), LastName },
                { nameof(Relationship), Relationship },
                { nameof(Mobile), Mobile },
                { nameof(Home), Home },
                { nameof(Work), Work },
                { nameof(Email), Email },
                { nameof(Address), Address },
                { nameof(Suburb), Suburb },
                { nameof(State), State },
                { nameof(Postcode), Postcode }
            };

            foreach (var property in properties.Values)
            {
                // Errors from the last attempt are cleared first, so a field that has been
                // corrected loses its old message.
                property.Reset();
            }

            // This runs only the rules outside any rule set, so the at-least-one-phone rule isn't
            // part of this result.
            var result = _validator.Validate(this);
            ShowErrors(result, properties);

            // Blank numbers pass the format check; "at least one number" is the rule set's job.
            var phoneNumbersValid = true;
            foreach (var phoneNumber in new[] { Mobile, Home, Work })
            {
                // A number that fails the format check gets the phone message, which replaces any
                // message ContactValidator put on that field.
                if (!_phoneNumberValidator.Validate(phoneNumber.Value ?? string.Empty))
                {
                    phoneNumber.IsValid = false;
                    phoneNumber.ErrorMessage = AppResources.ContactValidation_PhoneIsRequired;
                    phoneNumbersValid = false;
                }
            }

            // A second run with only the named rule set. Its errors aren't shown on the fields,
            // only through this flag.
            IsPhoneNumberGroupValid = _validator.Validate(this, options => options.IncludeRuleSets(AtLeastOnePhoneNumberRuleSet)).IsValid;
            // IsFormValid leaves out the group check, so the view can show field errors and the
            // no-number message separately. For example, a valid form with no numbers gives
            // IsFormValid true and IsPhoneNumberGroupValid false, and Validate returns false.
            IsFormValid = result.IsValid && phoneNumbersValid;

            return IsFormValid && IsPhoneNumberGroupValid;
        }

        /// <summary>
        /// The rules are written on "Name.Value", so the part before the dot names the property.
        /// </summary>
        private static void ShowErrors(ValidationResult result, IDictionary<string, ValidatableProperty<string>> properties)
        {
            foreach (var error in result.Errors)
            {
                // For example, an error on "Mobile.Value" maps to Mobile; a name with no dot is
                // used whole.
                var name = error.PropertyName.Split('.')[0];
                // A field already marked invalid is skipped, so only its first error shows. Errors
                // on names missing from the dictionary are ignored.
                if (properties.TryGetValue(name, out var property) && property.IsValid)
                {
                    property.IsValid = false;
                    property.ErrorMessage = error.ErrorMessage;
                }
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
