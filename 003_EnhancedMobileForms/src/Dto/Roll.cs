using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A room of a service that children are booked into. ApiRoll adds the booking settings;
    /// DefaultRoll adds nothing.
    /// </summary>
    public class Roll
    {
        #region Properties

        [Required] public virtual int RollId { get; set; }
        public virtual string Name { get; set; }
        [Required] public virtual bool Active { get; set; }
        /// <summary>
        /// The time of day the room opens, or null when it is not recorded.
        /// </summary>
        public virtual TimeSpan? OpenFrom { get; set; }

        #region Disconnected

        [Required] public virtual bool IsOrphanRecord { get; set; }

        #endregion

        #region Navigation

        public virtual Service Service { get; set; }

        #endregion

        #endregion
    }
}
