/*
 * Loads the user's services through the parents service and keeps them as two cached views. One is
 * a deprecated list of service DTOs sorted by name; the other is a flat list with one model per
 * service and family pair. RefreshServices rebuilds both lists and sets FailedToGetServices. Any
 * exception is reported to analytics rather than rethrown. The enterprise and non-enterprise views
 * are filters over FamilyServices, computed on each read.
 */
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Humanizer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Services
{
    public class UserService : IUserService
    {
        private readonly IParentsService _parentsService;
        private readonly IAnalyticsReporter _analyticsReporter;

        [Obsolete("Use FamilyServices")]
        public IList<FamilyServiceDto> FamilyServicesDeprecated { get; set; } = new List<FamilyServiceDto>();

        public IList<FamilyServiceModel> FamilyServices { get; set; } = new List<FamilyServiceModel>();

        /// <summary>
        /// Re-filtered on each access, so these views always reflect the current FamilyServices but
        /// return a new list every time.
        /// </summary>
        public IList<FamilyServiceModel> EnterpriseFamilyServices =>
            FamilyServices.Where(x => x.Service.IsEnterprise).ToList();

        public IList<FamilyServiceModel> NonEnterpriseFamilyServices =>
            FamilyServices.Where(x => !x.Service.IsEnterprise).ToList();

        public bool FailedToGetServices { get; set; }

        public UserService(IParentsService parentsService, IAnalyticsReporter analyticsReporter)
        {
            _parentsService = parentsService;
            _analyticsReporter = analyticsReporter;
        }

        public async Task RefreshServices(CancellationToken cancellationToken)
        {
            try
            {
                var getParentServicesResultDto = await _parentsService.GetParentServicesAsync(cancellationToken);

                // This is true only when the result is partial and also empty. A partial result
                // with two services leaves it false, and a complete but empty result also leaves
                // it false.
                FailedToGetServices = getParentServicesResultDto.HasPartialServices &&
                                      getParentServicesResultDto.FamilyServices.Count == 0;

                FamilyServicesDeprecated = getParentServicesResultDto.FamilyServices
                    .OrderBy(s => s.ServiceName)
                    .ToList();

                foreach (var service in FamilyServicesDeprecated)
                {
                    // ToList copies references, so these are the same DTO objects as in the
                    // result. The loop below therefore walks families in name order. Families
                    // becomes a lazily ordered sequence.
                    service.Families = service.Families.OrderBy(f => f.Name);
                }

                // The existing list is cleared in place before rebuilding. If an exception occurs
                // after this point, the list is left partly filled, and FailedToGetServices is
                // set.
                FamilyServices.Clear();
                foreach (var serviceDto in getParentServicesResultDto.FamilyServices)
                {
                    foreach (var familyDto in serviceDto.Families)
                    {
                        var familyServiceModel = new FamilyServiceModel
                        {
                            Service = new ServiceModel
                            {
                                ProviderId = serviceDto.ProviderId,
                                ServiceName = serviceDto.ServiceName,
                                ServiceId = serviceDto.ServiceId,
                                ServiceQikKidsId = serviceDto.ServiceQikKidsId,
                                IsEnterprise = serviceDto.IsEnterprise
                            },
                            Family = familyDto
                        };
                        FamilyServices.Add(familyServiceModel);
                    }
                }

                // One entry is made per family, ordered by service name and then family name. For
                // example, service B with family Y and service A with families Z and X give A/X,
                // A/Z, B/Y.
                FamilyServices = FamilyServices
                    .OrderBy(s => s.Service.ServiceName)
                    .ThenBy(f => f.Family.Name)
                    .ToList();
            }
            catch (Exception ex)
            {
                // Cancellation also lands here, so it is flagged as a failure and reported as a
                // crash.
                FailedToGetServices = true;
                _analyticsReporter?.ReportCrash(ex);
            }
        }
    }
}
