/*
 * Wraps the parents API in typed async methods. Each method builds an endpoint URI from the
 * configured ParentsApiBaseUri and route values, then calls the injected HTTP service with GET,
 * POST, PUT JSON or POST JSON. Where a result is expected, Json.NET turns the response text into a
 * DTO. Some methods unwrap a single property of that DTO before returning it. The service holds no
 * state beyond its two injected dependencies, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Dto.Centres;
using Newtonsoft.Json;

namespace Enhanced.Mobile.Forms.Services
{
    public class ParentsService : IParentsService
    {
        private readonly IConfiguration _configuration;
        private readonly IHttpService _httpService;

        public ParentsService(IHttpService httpService, IConfiguration configuration)
        {
            _httpService = httpService;
            _configuration = configuration;
        }

        
        public async Task<GetParentServicesResultDto> GetParentServicesAsync(CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri), "api/v1/parents/GetServices");

            // The second argument carries extra parameter values, and null means none. Other
            // methods pass a dictionary or an anonymous object in that position.
            var result = await _httpService.GetAsync(endpointUrl.ToString(),null, true, cancellationToken: cancellationToken);
            return JsonConvert.DeserializeObject<GetParentServicesResultDto>(result);
        }

        public async Task<GetContactDetailsDto> GetContacts(int providerId, Guid serviceId, Guid familyId,
            CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/contacts");

            var result = await _httpService.GetAsync(endpointUrl.ToString(), null, true, cancellationToken: cancellationToken);

            return JsonConvert.DeserializeObject<GetContactDetailsDto>(result);
        }

        /// <summary>
        /// Sends updateContact as a JSON body with PUT. Nothing is returned, so any failure has to
        /// surface as an exception from the HTTP service.
        /// </summary>
        public async Task UpdateContact(int providerId, Guid serviceId, Guid familyId, Guid contactId,
            UpdateContactDto updateContact, CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/contacts/{contactId}");

            await _httpService.PutJsonAsync(endpointUrl.ToString(), updateContact, true,
                cancellationToken: cancellationToken);
        }

        /// <summary>
        /// The whole authorisations array is the PUT body, so the JSON payload is an array rather
        /// than an object.
        /// </summary>
        public async Task UpdateContactAuthorisations(int providerId, Guid serviceId, Guid familyId, Guid contactId,
            ChildAuthorisationDto[] childAuthorisations, CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/contacts/{contactId}/authorisations");

            await _httpService.PutJsonAsync(endpointUrl.ToString(), childAuthorisations, true,
                cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Family and date range travel as parameter values, not as route segments. The route
        /// itself identifies only the provider and the service.
        /// </summary>
        public async Task<GetRollBookingDetailsDto> GetRollBookingsForFamilies(DateTime fromDate, DateTime toDate,
            int providerId, Guid serviceId, Guid familyId, CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/Bookings");
            var familyIdDict = new Dictionary<string, string>();
            // Convert.ToString on a Guid gives the default hyphenated form of 32 hex digits.
            familyIdDict.Add("FamilyId", Convert.ToString(familyId));
            // The fixed pattern with InvariantCulture gives a four-digit year, then a two-digit
            // month and day, in the Gregorian calendar whatever the device culture is. The time of
            // day is dropped.
            familyIdDict.Add("FromDate", fromDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            familyIdDict.Add("ToDate", toDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            var result = await _httpService.GetAsync(endpointUrl.ToString(), familyIdDict, true,
                cancellationToken: cancellationToken);

            return JsonConvert.DeserializeObject<GetRollBookingDetailsDto>(result);
        }

        public async Task<GetCentreDetailListingDto> GetCentres(CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri), $"/api/v1/Centres");
            var result = await _httpService.GetAsync(endpointUrl.ToString(), null, false,
                cancellationToken: cancellationToken);

            return JsonConvert.DeserializeObject<GetCentreDetailListingDto>(result);
        }

        public async Task<ServiceDto> GetCentre(int providerId, Guid serviceId, CancellationToken cancellationToken)
        {
            var endpointUrl = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/Centres/providers/{providerId}/services/{serviceId}");

            var result =
                await _httpService.GetAsync(endpointUrl.ToString(), null, false, cancellationToken: cancellationToken);
            var deserializedResult = JsonConvert.DeserializeObject<GetCentreDetailDto>(result);

            // Only the Service member of the wrapper DTO is returned. If the response deserialises
            // to null, this line throws NullReferenceException.
            return deserializedResult.Service;
        }

        public async Task<GetCentresQueryResponse> SearchCentre(string searchTerm)
        {
            var endpointUrl =
                new Uri(new Uri(_configuration.ParentsApiBaseUri), "/api/v1/Centres/search").ToString();
            var centreSearchParam = new Dictionary<string, string>
            {
                {"searchTerm", searchTerm}
            };
            // CancellationToken.None is passed, so a search cannot be cancelled by the caller.
            var result = await _httpService.GetAsync(endpointUrl, centreSearchParam, true, CancellationToken.None);

            return JsonConvert.DeserializeObject<GetCentresQueryResponse>(result);
        }

        public async Task<bool> LinkCentre(int providerId, int serviceId)
        {
            // This path has no leading slash, so it resolves relative to the base's directory,
            // unlike most routes here. serviceId is an int in this route.
            var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"api/v1/providers/{providerId}/services/{serviceId}/FamilyProviders/LinkFamilyByCentre").ToString();

            // Posts with a null second argument and reads the result as a link result. Only its
            // UserIsPrimaryContact flag is returned.
            var result = await _httpService.PostAsync(endpointUri, null, false, CancellationToken.None);

            var deserializedResult = JsonConvert.DeserializeObject<LinkFamilyByCentreResultDto>(result);

            return deserializedResult.UserIsPrimaryContact;
        }

        public async Task<GetPaymentDetailsDto> GetPaymentDetails(int providerId, Guid serviceId, Guid familyId,
            int serviceQikKidsId, int familyQikKidsId, bool providerIsEnterprise, CancellationToken cancellationToken)
        {
            // Any exception is caught here, including cancellation and JSON errors, and turned
            // into a null result. Callers must treat null as a failed lookup.
            try
            {
                var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                    $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/payments/paymentDetails");

                // The anonymous object's property names become the parameter names sent with the
                // request.
                var parameters = new
                {
                    ProviderIsEnterprise = providerIsEnterprise,
                    ServiceQikKidsId = serviceQikKidsId,
                    FamilyQikKidsId = familyQikKidsId
                };

                var response =
                    await _httpService.GetAsync(endpointUri.ToString(), parameters, true, cancellationToken: cancellationToken);

                return JsonConvert.DeserializeObject<GetPaymentDetailsDto>(response);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<GetBillingTermResultDto> GetBillingTerms(int providerId, Guid serviceId, Guid familyId)
        {
            var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/payments/billingTerms");

            // CancellationToken.None is used because this method takes no token.
            var response = await _httpService.GetAsync(endpointUri.ToString(), null, false, CancellationToken.None);
            return JsonConvert.DeserializeObject<GetBillingTermResultDto>(response);
        }

        public async Task<GetDirectDebitConfigResponseDto> GetDirectDebitConfig(int providerId, Guid serviceId)
        {
            var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/centres/providers/{providerId}/services/{serviceId}/DirectDebitConfig");

            var response = await _httpService.GetAsync(endpointUri.ToString(), null, false, CancellationToken.None);
            return JsonConvert.DeserializeObject<GetDirectDebitConfigResponseDto>(response);
        }

        public async Task<Uri> GetDirectDebitRequestUrl(int providerId, Guid serviceId, Guid familyId,
            FamilyGatewayAccountDto dto)
        {
            var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/payments/directDebitRequestUrl");

            // Copies eleven fields from dto into the request parameters. A null dto throws
            // NullReferenceException before any request is sent.
            var parameters = new
            {
                FirstName = dto.FirstName,
                LastName = dto.LastName,
                EmailAddress = dto.EmailAddress,
                PhoneNumber = dto.PhoneNumber,
                BillingAddressLine1 = dto.BillingAddressLine1,
                BillingAddressLine2 = dto.BillingAddressLine2,
                BillingSuburb = dto.BillingSuburb,
                BillingState = dto.BillingState,
                BillingPostcode = dto.BillingPostcode,
                SuccessRedirect = dto.SuccessRedirect,
                FailureRedirect = dto.FailureRedirect
            };

            var response = await _httpService.GetAsync(endpointUri.ToString(), parameters, true, CancellationToken.None);
            var deserializedResult = JsonConvert.DeserializeObject<GetDirectDebitRequestUrlDto>(response);

            return deserializedResult.DirectDebitRequestUrl;
        }

        public async Task<Uri> GetUpdateDirectDebitRequestUrl(int providerId, Guid serviceId, Guid familyId,
            int paymentGatewayAccountId, bool providerIsEnterprise, Uri successRedirectUrl, Uri failureRedirectUrl, CancellationToken token)
        {
            var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/families/{familyId}/payments/updateDirectDebitRequestUrl");

            var parameters = new
            {
                ProviderIsEnterprise = providerIsEnterprise,
                SuccessRedirect = successRedirectUrl.AbsoluteUri,
                FailureRedirect = failureRedirectUrl.AbsoluteUri,
                PaymentGatewayAccountId = paymentGatewayAccountId
            };

            var response = await _httpService.GetAsync(endpointUri.ToString(), parameters, true, cancellationToken: token);
            var deserializedResult = JsonConvert.DeserializeObject<GetDirectDebitRequestUrlDto>(response);

            return deserializedResult.DirectDebitRequestUrl;
        }

        public async Task MarkAbsent(int providerId, Guid serviceId, Guid familyId, Guid rollBookingId)
        {
            var endpointUri = new Uri(new Uri(_configuration.ParentsApiBaseUri),
                $"/api/v1/providers/{providerId}/services/{serviceId}/bookings/markAbsent");

            var parameters = new
            {
                RollBookingId = rollBookingId,
                FamilyId = familyId
            };

            // familyId is not in this route. It goes in the JSON body alongside RollBookingId, and
            // nothing is read back from the response.
            await _httpService.PostJsonAsync(endpointUri.ToString(), parameters, true, CancellationToken.None);
        }
    }
}
