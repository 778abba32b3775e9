/*
 * Async calls to the parents back end for services, contacts, roll bookings, centres, payment and
 * direct debit details, and absences. Most identify data by an int providerId with Guid service
 * and family ids; SearchCentre takes only a search term and LinkCentre takes int ids.
 * SearchCentre, LinkCentre, GetBillingTerms, GetDirectDebitConfig, GetDirectDebitRequestUrl and
 * MarkAbsent take no CancellationToken.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Dto.Centres;

namespace Enhanced.Mobile.Forms.Services
{
    public interface IParentsService
    {
        Task<GetParentServicesResultDto> GetParentServicesAsync(CancellationToken cancellationToken);

        Task<GetContactDetailsDto> GetContacts(int providerId, Guid serviceId, Guid familyId, CancellationToken cancellationToken);

        /// <summary>
        /// A contact is addressed by four ids: provider, service, family and contact.
        /// </summary>
        Task UpdateContact(
            int providerId,
            Guid serviceId,
            Guid familyId,
            Guid contactId,
            UpdateContactDto updateContact,
            CancellationToken cancellationToken);

        /// <summary>
        /// Authorisations for every child are sent together as one array of ChildAuthorisationDto.
        /// </summary>
        Task UpdateContactAuthorisations(
            int providerId,
            Guid serviceId,
            Guid familyId,
            Guid contactId,
            ChildAuthorisationDto[] childAuthorisations,
            CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other calls, the dates come first, then the ids; fromDate and toDate bound
        /// the bookings asked for.
        /// </summary>
        Task<GetRollBookingDetailsDto> GetRollBookingsForFamilies(DateTime fromDate, DateTime toDate, int providerId, Guid serviceId, Guid familyId,
                                                                  CancellationToken cancellationToken);

        Task<GetCentreDetailListingDto> GetCentres(CancellationToken cancellationToken);

        Task<ServiceDto> GetCentre(int providerId, Guid serviceId, CancellationToken cancellationToken);

        Task<GetCentresQueryResponse> SearchCentre(string searchTerm);

        /// <summary>
        /// Takes an int serviceId, unlike the Guid serviceId used elsewhere, and reports the
        /// outcome only as a bool.
        /// </summary>
        Task<bool> LinkCentre(int providerId, int serviceId);

        /// <summary>
        /// Needs both the Guid ids and the separate int ZalneVel ids for service and family.
        /// </summary>
        Task<GetPaymentDetailsDto> GetPaymentDetails(int providerId, Guid serviceId, Guid familyId, int serviceQikKidsId, int familyQikKidsId,
                                                     bool providerIsEnterprise, CancellationToken cancellationToken);

        Task<GetBillingTermResultDto> GetBillingTerms(int providerId, Guid serviceId, Guid familyId);

        Task<GetDirectDebitConfigResponseDto> GetDirectDebitConfig(int providerId, Guid serviceId);

        /// <summary>
        /// Returns a direct debit request Uri built from the family's FamilyGatewayAccountDto.
        /// </summary>
        Task<Uri> GetDirectDebitRequestUrl(int providerId, Guid serviceId, Guid familyId, FamilyGatewayAccountDto dto);

        /// <summary>
        /// Takes the gateway account id, the enterprise flag and both success and failure redirect
        /// Uris; of the three direct debit calls it is the only one that accepts a cancellation
        /// token.
        /// </summary>
        Task<Uri> GetUpdateDirectDebitRequestUrl(
            int providerId,
            Guid serviceId,
            Guid familyId,
            int paymentGatewayAccountId,
            bool providerIsEnterprise,
            Uri successRedirectUrl,
            Uri failureRedirectUrl,
            CancellationToken token);

        /// <summary>
        /// The booking is picked by rollBookingId together with the provider, service and family
        /// ids; the Task signals only completion.
        /// </summary>
        Task MarkAbsent(
            int providerId,
            Guid serviceId,
            Guid familyId,
            Guid rollBookingId);
    }
}
