/*
 * An image record with path and name, a nullable IsDeleted flag, a creation time and the creating
 * user by nullable id and UserProfile navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ObvitroImage
    {
        #region Properties

        [Required] public virtual int ImageId { get; set; }
        public virtual string Path { get; set; }
        public virtual string ImageName { get; set; }
        /// <summary>
        /// Nullable, so null stands apart from both true and false.
        /// </summary>
        public virtual bool? IsDeleted { get; set; }
        public virtual int? CreatedById { get; set; }
        [Required] public virtual DateTimeOffset Created { get; set; }

        #region Navigation

        public virtual UserProfile CreatedBy { get; set; }

        #endregion

        #endregion
    }
}
