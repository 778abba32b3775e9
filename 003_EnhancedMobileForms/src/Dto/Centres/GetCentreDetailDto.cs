/*
 * Transfer object with a single settable Service property of type ServiceDto.
 */
namespace Enhanced.Mobile.Forms.Dto.Centres
{
    public class GetCentreDetailDto
    {
        public ServiceDto Service { get; set; }
    }
}
