/*
 * Passes a gateway account id to the update payment details screen, optionally with provider,
 * service and family ids and an enterprise flag. All values are read-only once built.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class UpdatePaymentDetailsParameter : IViewModelParameters
    {
        /// <summary>
        /// Sets only the gateway account. ProviderId stays 0, ServiceId and FamilyId stay
        /// Guid.Empty and ProviderIsEnterprise stays false, so receivers cannot tell these defaults
        /// from real values.
        /// </summary>
        public UpdatePaymentDetailsParameter(int gatewayAccountId)
        {
            GatewayAccountId = gatewayAccountId;
        }

        public UpdatePaymentDetailsParameter(int gatewayAccountId,
                                             int providerId,
                                             Guid serviceId,
                                             Guid familyId,
                                             bool providerIsEnterprise)
        {
            GatewayAccountId = gatewayAccountId;
            ProviderId = providerId;
            ServiceId = serviceId;
            FamilyId = familyId;
            ProviderIsEnterprise = providerIsEnterprise;
        }

        public int GatewayAccountId { get; }
        public int ProviderId { get; }
        public Guid ServiceId { get; }
        public Guid FamilyId { get; }
        public bool ProviderIsEnterprise { get; }
    }
}
