/*
 * Subclass of Service that adds nothing, so it carries exactly Service's members.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public class DefaultService : Service 
    {
    }
}
