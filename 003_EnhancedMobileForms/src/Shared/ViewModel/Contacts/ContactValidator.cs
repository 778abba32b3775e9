/*
 * Declares the FluentValidation rules for the update-contact-details form. A named rule set
 * requires at least one phone number. The default rules cover required name, relationship and
 * address fields, an optional but well-formed email, and a postcode of one to four digits. Rules
 * outside the named set run in an ordinary validation call, while the phone rule runs only when a
 * caller asks for its rule set by name.
 */
namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    #region Using Directives

    using Enhanced.Mobile.Forms.Resources.Localisation;
    using FluentValidation;

    #endregion
    public class ContactValidator : AbstractValidator<UpdateContactDetailsViewModel>
    {
        #region Constructors

        public ContactValidator()
        {
            // The rule targets the whole model rather than one field and sets no custom message,
            // so its failure carries FluentValidation's default text.
            this.RuleSet("AtLeastOnePhoneNumber", () =>
            {
                RuleFor(x => x)
                    .Must(x => !string.IsNullOrWhiteSpace(x.Home.Value)
                               || !string.IsNullOrWhiteSpace(x.Work.Value)
                               || !string.IsNullOrWhiteSpace(x.Mobile.Value));
            });
                

            this.RuleFor(x => x.FirstName.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_FirstNameIsRequired);

            this.RuleFor(x => x.LastName.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_LastNameIsRequired);

            this.RuleFor(x => x.Relationship.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_RelationshipIsRequired);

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
            
            // The three postcode rules are checked separately and each can add its own message:
            // 3000 passes all three, 12345 fails only the length rule, and 30a fails only the
            // digits rule.
            this.RuleFor(x => x.Postcode.Value)
                .NotEmpty()
                .WithMessage(AppResources.ContactValidation_PostcodeIsRequired);

            this.RuleFor(x => x.Postcode.Value)
                .MaximumLength(4)
                .WithMessage(AppResources.ContactValidation_PostcodeMaximumLength);

            this.RuleFor(x => x.Postcode.Value)
                .Matches(@"^\d+$")
                .WithMessage(AppResources.ContactValidation_PostcodeAllowDigitsOnly);
        }
        
        #endregion
    }
}
