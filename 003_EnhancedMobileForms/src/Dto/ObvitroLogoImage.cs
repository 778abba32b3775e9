/*
 * Links an image to an ObvitroDatabase, with nullable ImageId and EntityId and a flag marking the
 * key image.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ObvitroLogoImage
    {
        #region Properties

        /// <summary>
        /// The link's own id, separate from the ImageId of the image it points to.
        /// </summary>
        [Required] public virtual int ImageEntityId { get; set; }
        public virtual int? ImageId { get; set; }
        public virtual int? EntityId { get; set; }
        [Required] public virtual bool IsKeyImage { get; set; }

        #region Navigation

        /// <summary>
        /// Typed as ObvitroDatabase, with no key property alongside it.
        /// </summary>
        public virtual ObvitroDatabase Database { get; set; }
        public virtual ObvitroImage Image { get; set; }

        #endregion

        #endregion
    }
}
