/*
 * Subclass of Contact that adds nothing, so it carries exactly Contact's members.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public class DefaultContact : Contact
    {
    }
}
