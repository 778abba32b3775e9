/*
 * A booking pattern ties children to a roll between StartDate and EndDate. It holds a mode, a
 * status, active and suspended flags, a casual fee type and variant, and per-day entries in Days,
 * plus the shared sync fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class BookingPattern
    {
        #region Properties

        [Required] public virtual int BookingPatternId { get; set; }
        /// <summary>
        /// RollId and the Roll navigation are separate members; nothing here keeps them in step.
        /// </summary>
        public virtual int? RollId { get; set; }
        [Required] public virtual BookingPatternMode Mode { get; set; }
        [Required] public virtual BookingPatternStatus Status { get; set; }
        [Required] public virtual bool Active { get; set; }
        [Required] public virtual bool Suspended { get; set; }
        /// <summary>
        /// Start and end carry an offset, and nothing here checks that StartDate comes before
        /// EndDate.
        /// </summary>
        [Required] public virtual DateTimeOffset StartDate { get; set; }
        [Required] public virtual DateTimeOffset EndDate { get; set; }
        /// <summary>
        /// A bare id with no FeeType navigation beside it, so the fee type must be looked up
        /// separately.
        /// </summary>
        public virtual int? CasualFeeTypeId { get; set; }
        public virtual FeeVariant CasualFeeVariant { get; set; }
        public virtual string Notes { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        public virtual Roll Roll { get; set; }
        public virtual List<Child> Children { get; set; }
        public virtual List<BookingPatternDay> Days { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
