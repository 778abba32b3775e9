/*
 * Holds one result flag telling whether the current user is the primary contact.
 */
namespace Enhanced.Mobile.Forms.Dto.Centres
{
    public class LinkFamilyByCentreResultDto
    {
        public bool UserIsPrimaryContact { get; set; }
    }
}
