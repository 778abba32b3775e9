/*
 * A named group of services with the shared sync fields: nullable DatabaseId beside a Database
 * navigation, Guid SyncId, orphan flag and long Version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ServiceGroup
    {
        #region Properties

        [Required] public virtual int ServiceGroupId { get; set; }
        public virtual string Name { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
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
