/*
 * A named item, keyed by FrameworkSectionItemId, that observations reference through
 * ObservationFrameworkSectionItem.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class FrameworkSectionItem
    {
        #region Properties

        [Required] public virtual int FrameworkSectionItemId { get; set; }
        public virtual string Name { get; set; }

        #endregion
    }
}
