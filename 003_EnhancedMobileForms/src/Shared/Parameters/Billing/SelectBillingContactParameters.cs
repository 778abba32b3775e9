/*
 * Hands a billing detail view model to the contact selection screen. The value is set once in the
 * constructor and is read-only afterwards.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class SelectBillingContactParameters : IViewModelParameters
    {
        public SelectBillingContactParameters(BillingDetailViewModel billingDetail)
        {
            BillingDetail = billingDetail;
        }

        public BillingDetailViewModel BillingDetail { get; }
    }
}
