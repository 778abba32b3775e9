/*
 * Joins an observation to a framework section item with a comment, optionally tied to one child
 * through the nullable ChildId and ApiChild navigation.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ObservationFrameworkSectionItem
    {
        #region Properties

        [Required] public virtual int DatabaseId { get; set; }
        [Required] public virtual int ObservationFrameworkSectionItemId { get; set; }
        /// <summary>
        /// Null when the comment is not tied to a particular child.
        /// </summary>
        public virtual int? ChildId { get; set; }
        public virtual string Comment { get; set; }

        #region Navigation

        public virtual Observation Observation { get; set; }
        public virtual FrameworkSectionItem FrameworkSectionItem { get; set; }
        public virtual ApiChild Child { get; set; }

        #endregion

        #endregion
    }
}
