/*
 * A dated observation on a roll, with title, status and three free-text sections, linked to
 * children, images and framework section items. It mirrors DailyJournal but has no RollId beside
 * its Roll navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class Observation
    {
        #region Properties

        [Required] public virtual int DatabaseId { get; set; }
        [Required] public virtual int ObservationId { get; set; }
        [Required] public virtual DateTimeOffset Date { get; set; }
        public virtual string Title { get; set; }
        [Required] public virtual ObservationStatus Status { get; set; }
        public virtual string Observations { get; set; }
        public virtual string Reflection { get; set; }
        public virtual string IntentionalTeaching { get; set; }

        #region Navigation

        public virtual Roll Roll { get; set; }
        public virtual List<ApiChild> Children { get; set; }
        public virtual List<ObservationImage> Images { get; set; }
        /// <summary>
        /// Each entry can name its own child, so one observation can hold separate framework
        /// comments per child.
        /// </summary>
        public virtual List<ObservationFrameworkSectionItem> FrameworkSectionItems { get; set; }

        #endregion

        #endregion
    }
}
