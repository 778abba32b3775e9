/*
 * NonVisible is zero, so an unset AllowableAction reads as NonVisible.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum AllowableAction
    {
        NonVisible = 0,
        ContactCentre = 1,
        MarkAbsent = 2
    }
}
