/*
 * Records one immunisation status for a child against a schedule, given only as a required
 * ScheduleId with no navigation.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ChildImmunisation
    {
        #region Properties

        public virtual int? ChildId { get; set; }
        [Required] public virtual int ScheduleId { get; set; }
        [Required] public virtual ImmunisationStatus Status { get; set; }

        #region Navigation

        public virtual Child Child { get; set; }

        #endregion

        #endregion
    }
}
