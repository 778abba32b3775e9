/*
 * Holds the family service lists filled by RefreshServices, with enterprise and non-enterprise
 * subsets and a flag for a failed fetch.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Services
{
    public interface IUserService
    {
        Task RefreshServices(CancellationToken cancellationToken);

        /// <summary>
        /// The Obsolete attribute makes any use of this list compile with a warning.
        /// </summary>
        [Obsolete]
        IList<FamilyServiceDto> FamilyServicesDeprecated { get; set; }

        IList<FamilyServiceModel> FamilyServices { get; set; }

        /// <summary>
        /// Get-only, unlike FamilyServices, so callers cannot assign these subsets.
        /// </summary>
        IList<FamilyServiceModel> EnterpriseFamilyServices { get; }

        IList<FamilyServiceModel> NonEnterpriseFamilyServices { get; }

        bool FailedToGetServices { get; }
    }
}
