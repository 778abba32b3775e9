/*
 * Drives the billing contact form of the direct-debit set-up. Initialise copies the contact fields
 * from the parameters into the ValidatableProperty values the page binds to. NavigateToNextPage
 * validates them with BillingContactValidator and marks each failing field with its first message.
 * When the form is valid it writes the values back into the stored parameters and pushes the
 * centre billing details page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Controls;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using FluentValidation;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    /// <summary>
    /// The billing contact form, pre-filled from the chosen contact (or empty for a new one).
    /// NavigateToNextPage validates it and moves on to the centre's billing details.
    /// </summary>
    public class EditBillingContactViewModel : IViewModel<EditBillingContactParameters>, IValidateable, INotifyPropertyChanged
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// A single validator instance is used by Validate and exposed through Validator.
        /// </summary>
        private readonly BillingContactValidator _validator = new BillingContactValidator();

        private EditBillingContactParameters _parameters;
        private bool _isLoading;
        private bool _isFormValid = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public EditBillingContactViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public ValidatableProperty<string> FirstName { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> LastName { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> PhoneNumber { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Email { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Address { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Suburb { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> State { get; } = new ValidatableProperty<string>();

        public ValidatableProperty<string> Postcode { get; } = new ValidatableProperty<string>();

        /// <summary>
        /// The fixed choices for State. The validator checks only that a state is present, not that
        /// it is one of these.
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
        /// The outcome of the last validation; true until the first one.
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

        public IValidator Validator => _validator;

        public void Initialise(EditBillingContactParameters parameters)
        {
            _parameters = parameters;

            // A null field in the parameters leaves the matching form field empty, and the
            // validator then reports it as missing.
            FirstName.Value = parameters.FirstName;
            LastName.Value = parameters.LastName;
            PhoneNumber.Value = parameters.PhoneNumber;
            Email.Value = parameters.Email;
            Address.Value = parameters.Address;
            Suburb.Value = parameters.Suburb;
            State.Value = parameters.State;
            Postcode.Value = parameters.Postcode;
        }

        /// <summary>
        /// Returns false, staying on the form, when it is invalid; otherwise opens the centre's
        /// billing details with this billing contact and returns true.
        /// </summary>
        public async Task<bool> NavigateToNextPage()
        {
            // When validation fails, nothing is written back and no page is pushed.
            if (!Validate())
            {
                return false;
            }

            // The edited values are copied back into the stored parameters before navigating.
            _parameters.FirstName = FirstName.Value;
            _parameters.LastName = LastName.Value;
            _parameters.PhoneNumber = PhoneNumber.Value;
            _parameters.Email = Email.Value;
            _parameters.Address = Address.Value;
            _parameters.Suburb = Suburb.Value;
            _parameters.State = State.Value;
            _parameters.Postcode = Postcode.Value;

            try
            {
                IsLoading = true;

                // BillingContactModel.FromParameter reads the parameters just updated, so the
                // contact carries the edited values.
                await _navigationService.PushAsync<CentreBillingDetailsViewModel, CentreBillingDetailsParameters>(
                    new CentreBillingDetailsParameters(_parameters.ProviderId, _parameters.ServiceId, _parameters.ServiceQikKidsId,
                        _parameters.FamilyId, _parameters.DirectDebitConfig, BillingContactModel.FromParameter(_parameters)));
            }
            finally
            {
                // IsLoading is cleared even if the push throws; the exception still reaches the
                // caller.
                IsLoading = false;
            }

            return true;
        }

        private bool Validate()
        {
            // Maps each property name to its field, so validation errors can be routed back to the
            // right field.
            var properties = new Dictionary<string, ValidatableProperty<string>>
            {
                { nameof(FirstName), FirstName },
                { nameof(LastName), LastName },
                { nameof(PhoneNumber), PhoneNumber },
                { nameof(Email), Email },
                { nameof(Address), Address },
                { nameof(Suburb), Suburb },
                { nameof(State), State },
                { nameof(Postcode), Postcode }
            };

            foreach (var property in properties.Values)
            {
                // Every one of the eight fields is reset before the new result is applied.
                property.Reset();
            }

            var result = _validator.Validate(this);

            // The rules are written on "Name.Value", so the part before the dot names the property.
            foreach (var error in result.Errors)
            {
                var name = error.PropertyName.Split('.')[0];
                // Only a field still marked valid takes a message, so each field shows the first
                // error reported for it. For example, an empty Postcode fails both NotEmpty and
                // Matches but shows only the required message. Names not in the dictionary are
                // ignored.
                if (properties.TryGetValue(name, out var property) && property.IsValid)
                {
                    property.IsValid = false;
                    property.ErrorMessage = error.ErrorMessage;
                }
            }

            // IsFormValid follows the whole result, including any error whose name matched no
            // field.
            IsFormValid = result.IsValid;
            return IsFormValid;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
