/*
 * FluentValidation rules for the billing contact form. Each rule reads a field's Value and reports
 * a localised message, and errors come out in the order the rules are written. That order matters:
 * the form keeps only the first error per field, so an empty field shows its required message
 * rather than a format message.
 */
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using FluentValidation;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    /// <summary>
    /// The billing contact form: every field is required, since the direct-debit provider needs
    /// them all; the email and postcode are checked like a contact's.
    /// </summary>
    public class BillingContactValidator : AbstractValidator<EditBillingContactViewModel>
    {
        public BillingContactValidator()
        {
            this.RuleFor(x => x.FirstName.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_FirstNameIsRequired);

            this.RuleFor(x => x.LastName.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_LastNameIsRequired);

            this.RuleFor(x => x.PhoneNumber.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_AtLeastOnePhoneNumberIsRequired);

            // A null phone number reaches PhoneNumberOrEmptyValidator as an empty string, so that
            // validator never receives null.
            this.RuleFor(x => x.PhoneNumber.Value)
                .Must(phoneNumber => new PhoneNumberOrEmptyValidator().Validate(phoneNumber ?? string.Empty))
                .WithMessage(AppResources.ContactValidation_PhoneIsRequired);

            this.RuleFor(x => x.Email.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_EmailIsRequired);

            // The format is checked only for a non-blank email, so a blank one gets just the
            // required message.
            this.RuleFor(x => x.Email.Value)
                .EmailAddress()
                .When(c => !string.IsNullOrWhiteSpace(c.Email.Value))
                .WithMessage(AppResources.ContactValidation_EmailIncorrectFormat);

            this.RuleFor(x => x.Address.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_AddressIsRequired);

            this.RuleFor(x => x.Suburb.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_SuburbIsRequired);

            this.RuleFor(x => x.State.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_StateIsRequired);

            this.RuleFor(x => x.Postcode.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_PostcodeIsRequired);

            // Postcode must be at most four characters and all digits. For example, "2000" passes,
            // "20001" fails the length rule and "20A0" fails the digits rule.
            this.RuleFor(x => x.Postcode.Value)
                .MaximumLength(4)
                .WithMessage(AppResources.ContactValidation_PostcodeMaximumLength);

            this.RuleFor(x => x.Postcode.Value)
                .Matches(@"^\d+$")
                .WithMessage(AppResources.ContactValidation_PostcodeAllowDigitsOnly);
        }
    }
}
