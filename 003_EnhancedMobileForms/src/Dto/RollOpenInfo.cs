/*
 * Records a roll's open status for one date through a nullable RollId, a Roll navigation and a
 * required status enum.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class RollOpenInfo
    {
        #region Properties

        public virtual int? RollId { get; set; }
        [Required] public virtual DateTimeOffset Date { get; set; }
        [Required] public virtual RollOpenStatus Status { get; set; }

        #region Navigation

        public virtual Roll Roll { get; set; }

        #endregion

        #endregion
    }
}
