/*
 * Explicit values start at one, so a default of zero matches no member.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum AccountRelationship
    {
        PrimaryContact = 1,
        SecondaryContact = 2
    }
}
