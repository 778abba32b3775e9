/*
 * Gives an object a read-only FluentValidation IValidator for checking its state.
 */
using FluentValidation;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    public interface IValidateable
    {
        IValidator Validator { get; }
    }
}
