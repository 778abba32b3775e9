/*
 * Female is zero, so an unset Gender reads as Female.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum Gender
    {
        Female = 0,
        Male = 1
    }
}
