/*
 * Validation state of one property: a settable IsValid flag and its error message.
 */
namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    public interface IValidatableProperty
    {
        bool IsValid { get; set; }

        string ErrorMessage { get; set; }
    }
}
