/*
 * Wraps one family service contact for a view model; the get-only property keeps whatever the
 * constructor received, including null.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Shared.Parameters
{
    public class ContactDetailsParameter: IViewModelParameters
    {
        public FamilyServiceContactModel FamilyServiceContactModel { get; }

        public ContactDetailsParameter(FamilyServiceContactModel contact)
        {
            FamilyServiceContactModel = contact;
        }
    }
}
