/*
 * A fee type with name, active flag, decimal Utilisation and flags for showing on all rolls and in
 * all centres, tied to one Service and listing rolls, plus the sync fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class FeeType
    {
        #region Properties

        [Required] public virtual int FeeTypeId { get; set; }
        public virtual string Name { get; set; }
        [Required] public virtual bool Active { get; set; }
        /// <summary>
        /// No range attribute, so any decimal value is accepted.
        /// </summary>
        [Required] public virtual decimal Utilisation { get; set; }
        [Required] public virtual bool ShowOnAllRolls { get; set; }
        [Required] public virtual bool ShowInAllCentres { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        /// <summary>
        /// Required with no ServiceId beside it, so validation needs the Service object itself to
        /// be set.
        /// </summary>
        [Required] public virtual Service Service { get; set; }
        public virtual List<Roll> Rolls { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
