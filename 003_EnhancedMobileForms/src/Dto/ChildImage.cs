/*
 * An Image belonging to one child, reached through its ApiChild navigation.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public class ChildImage : Image
    {
        #region Navigation

        public virtual ApiChild Child { get; set; }

        #endregion
    }
}
