/*
 * Links one child to one contact through nullable ids and navigations, with four flags for
 * emergency, collection, medical and excursion authorisation.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ChildContactAuthorisations
    {
        #region Properties

        public virtual int? ChildId { get; set; }
        public virtual int? ContactId { get; set; }
        /// <summary>
        /// Required on a bool is met by false, so unset flags pass validation as false.
        /// </summary>
        [Required] public virtual bool Emergency { get; set; }
        [Required] public virtual bool Collection { get; set; }
        [Required] public virtual bool Medical { get; set; }
        [Required] public virtual bool Excursion { get; set; }

        #region Navigation

        public virtual Child Child { get; set; }
        public virtual Contact Contact { get; set; }

        #endregion

        #endregion
    }
}
