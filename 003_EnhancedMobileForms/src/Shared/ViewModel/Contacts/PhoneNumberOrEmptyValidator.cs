/*
 * Accepts a blank phone number as valid and otherwise defers to the inherited phone number check;
 * a value that is not a string, null included, fails.
 */
namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    using Telerik.XamarinForms.Common.DataAnnotations;

    public class PhoneNumberOrEmptyValidator : PhoneNumberValidatorAttribute
    {
        public override bool Validate(object value)
        {
            if (!(value is string text))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }

            return base.Validate(value);
        }
    }
}
