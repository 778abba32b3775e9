/*
 * Payment details calls that take no family or service ids: check whether details exist, list
 * them, get a direct debit request URL for a gateway account, and update that account's payment
 * method.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Forms.Services
{
    public interface IPaymentDetailsService
    {
        Task<HasPaymentDetailsResultDto> HasPaymentDetailsAsync(CancellationToken cancellationToken);

        Task<IList<PaymentDetailsDto>> GetCustomerDetailsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// returnUrl is passed as a string, and the result comes wrapped in an
        /// UpdatePaymentMethodResultDto rather than as a bare Uri.
        /// </summary>
        Task<UpdatePaymentMethodResultDto> GetDirectDebitRequestUrlAsync(int gatewayAccountId, string returnUrl,
                                                                                CancellationToken cancellationToken);

        Task UpdatePaymentMethodDetailsAsync(int gatewayAccountId, CancellationToken cancellationToken);
    }
}
