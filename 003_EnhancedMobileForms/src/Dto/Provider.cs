/*
 * A provider with name, approval id, ABN, organisation id and active flag, listing its services,
 * plus the shared sync fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class Provider
    {
        #region Properties

        [Required] public virtual int ProviderId { get; set; }
        public virtual string Name { get; set; }
        public virtual string ProviderApprovalId { get; set; }
        /// <summary>
        /// Abn and the other identifiers are plain strings with no format check.
        /// </summary>
        public virtual string Abn { get; set; }
        public virtual string OrganisationId { get; set; }
        [Required] public virtual bool Active { get; set; }

        #region Disconnected

        [Required] public virtual Guid SyncId { get; set; }
        public virtual int? DatabaseId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        public virtual List<Service> Services { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
