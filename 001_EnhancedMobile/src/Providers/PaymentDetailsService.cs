/*
 * Calls the payment-details API to check whether a payment method is on file, list payment
 * details, get an update request and confirm an update. Each method resolves a relative path
 * against the endpoint service's ApiUri, calls the HTTP service with status checking turned on,
 * and deserializes the JSON body with Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Services;
using Newtonsoft.Json;

namespace Enhanced.Mobile.Providers
{
    public class PaymentDetailsService : IPaymentDetailsService
    {
        public PaymentDetailsService(IHttpService httpService, IEndpointService endpointService)
        {
            _httpService = httpService;
            _endpointService = endpointService;
        }

        /// <summary>
        /// Any failure inside the try, cancellation included, becomes a result with
        /// HasPaymentMethodDetails false and a message for the user, so those errors never reach
        /// the caller.
        /// </summary>
        public async Task<HasPaymentDetailsResultDto> HasPaymentDetailsAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The relative path is resolved with standard URI rules, so ApiUri must end in a
                // slash for its last segment to be kept.
                var hasPaymentDetailsUri = new Uri(_endpointService.ApiUri, "PaymentDetails/HasPaymentMethodDetails");

                var result = await _httpService.GetAsync(hasPaymentDetailsUri.ToString(), null, true, cancellationToken);

                return JsonConvert.DeserializeObject<HasPaymentDetailsResultDto>(result);
            }
            catch (Exception)
            {
                return new HasPaymentDetailsResultDto
                {
                    HasPaymentMethodDetails = false,
                    Message = "There was an error retrieving payment details. Try again later."
                };
            }
        }

        public async Task<IList<PaymentDetailsDto>> GetCustomerDetailsAsync(CancellationToken cancellationToken)
        {
            var getDirectDebitDetailsUri = new Uri(_endpointService.ApiUri, "PaymentDetails/GetPaymentMethodDetails");

            var result = await _httpService.GetAsync(getDirectDebitDetailsUri.ToString(), null, true, cancellationToken);

            // Unlike HasPaymentDetailsAsync, this method lets HTTP and parsing errors propagate to
            // the caller.
            return JsonConvert.DeserializeObject<GetPaymentMethodDetailsResultDto>(result).PaymentDetails;
        }

        public async Task<UpdatePaymentMethodResultDto> GetDirectDebitRequestUrlAsync(int gatewayAccountId, string returnUrl, CancellationToken cancellationToken)
        {
            var uri = new Uri(_endpointService.ApiUri, "PaymentDetails/GetPaymentMethodUpdateRequest");

            // The two values are sent as the query-string parameters gatewayAccountId and
            // completionUrl on a GET.
            var result = await _httpService.GetAsync(uri.ToString(), new { gatewayAccountId, completionUrl = returnUrl }, true, cancellationToken);

            return JsonConvert.DeserializeObject<UpdatePaymentMethodResultDto>(result);
        }

        public async Task UpdatePaymentMethodDetailsAsync(int gatewayAccountId, CancellationToken cancellationToken)
        {
            var uri = new Uri(_endpointService.ApiUri, "PaymentDetails/UpdatePaymentMethodDetails");

            // The response body is discarded; only a failure status, raised through the HTTP
            // service's checks, reaches the caller as an exception.
            await _httpService.PostJsonAsync(uri.ToString(), new { gatewayAccountId }, true, cancellationToken);
        }

        private readonly IEndpointService _endpointService;
        private readonly IHttpService _httpService;
    }
}
