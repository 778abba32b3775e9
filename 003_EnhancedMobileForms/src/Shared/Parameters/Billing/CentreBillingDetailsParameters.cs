/*
 * Immutable bundle of provider, service and family identifiers with a direct-debit config and a
 * billing contact. The constructor fixes every value and each property is get-only.
 */
using System;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class CentreBillingDetailsParameters : IViewModelParameters
    {
        public int ProviderId { get; }
        public Guid ServiceId { get; }
        public int ServiceZalneVelId { get; }
        public Guid FamilyId { get; }
        /// <summary>
        /// Reference values are stored as given, so a null passed in stays null; nothing here
        /// checks them.
        /// </summary>
        public GetDirectDebitConfigResponseDto DirectDebitConfig { get; }
        public BillingContactModel BillingContact { get; }

        /// <summary>
        /// The ints and Guids alternate, so swapping providerId with serviceZalneVelId, or
        /// serviceId with familyId, still compiles. Callers must keep this order.
        /// </summary>
        public CentreBillingDetailsParameters(int providerId, Guid serviceId, int serviceZalneVelId, Guid familyId,
            GetDirectDebitConfigResponseDto directDebitConfig, BillingContactModel billingContact)
        {
            ProviderId = providerId;
            ServiceZalneVelId = serviceZalneVelId;
            FamilyId = familyId;
            DirectDebitConfig = directDebitConfig;
            BillingContact = billingContact;
            // This assignment is out of parameter order, but each line only stores its own
            // argument, so reordering them changes nothing.
            ServiceId = serviceId;
        }
    }
}
