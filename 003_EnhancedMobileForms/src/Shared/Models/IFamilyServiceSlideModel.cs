/*
 * A family name and a service name for a slide, both settable.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    public interface IFamilyServiceSlideModel
    {
        string FamilyName { get; set; }

        string ServiceName { get; set; }
    }
}
