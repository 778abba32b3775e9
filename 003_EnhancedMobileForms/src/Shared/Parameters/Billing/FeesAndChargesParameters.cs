/*
 * Bundles the provider, service and family identifiers, the direct debit config and the chosen
 * billing contact for the fees and charges screen. The constructor stores every argument as given,
 * without null checks.
 */
using System;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class FeesAndChargesParameters : IViewModelParameters
    {
        public FeesAndChargesParameters(int providerId,
                                        Guid serviceId,
                                        int serviceQikKidsId, 
                                        Guid familyId,
                                        GetDirectDebitConfigResponseDto directDebitConfig,
                                        BillingContactModel billingContact)
        {
            ProviderId = providerId;
            ServiceQikKidsId = serviceQikKidsId;
            FamilyId = familyId;
            DirectDebitConfig = directDebitConfig;
            BillingContact = billingContact;
            ServiceId = serviceId;
        }

        public int ProviderId { get; }

        public Guid ServiceId { get; }

        public int ServiceQikKidsId { get; }

        public Guid FamilyId { get; }

        /// <summary>
        /// This is the only settable member, so a receiver can swap the contact after construction
        /// while the identifiers and config stay fixed.
        /// </summary>
        public BillingContactModel BillingContact { get; set; }

        public GetDirectDebitConfigResponseDto DirectDebitConfig { get; }
    }
}
