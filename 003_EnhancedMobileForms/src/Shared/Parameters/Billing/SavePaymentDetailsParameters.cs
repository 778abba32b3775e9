/*
 * Holds only a billing contact for the save payment details step, set through the property after
 * creation.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class SavePaymentDetailsParameters : IViewModelParameters
    {
        public BillingContactModel BillingContact { get; set; }
    }
}
