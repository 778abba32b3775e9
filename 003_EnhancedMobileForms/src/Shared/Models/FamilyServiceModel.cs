/*
 * Pairs a family record with a service model.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    using Dto;

    public class FamilyServiceModel
    {
        public FamilyDto Family { get; set; }

        public ServiceModel Service { get; set; }
    }
}
