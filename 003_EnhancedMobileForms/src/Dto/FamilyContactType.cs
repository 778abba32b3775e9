/*
 * Primary is zero, so an unset FamilyContactType reads as Primary.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum FamilyContactType
    {
        Primary = 0,
        Secondary = 1,
        Additional = 2
    }
}
