/*
 * A named family grouping children and contacts, with per-service options in ServiceOptions and
 * the shared sync fields. Children is typed as Child, not ApiChild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class Family
    {
        #region Properties

        [Required] public virtual int FamilyId { get; set; }
        public virtual string Name { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        public virtual List<Child> Children { get; set; }
        public virtual List<Contact> Contacts { get; set; }
        /// <summary>
        /// One FamilyServiceOptions entry per linked service, each naming the service by id and
        /// navigation.
        /// </summary>
        public virtual List<FamilyServiceOptions> ServiceOptions { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
