using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// The centres the parent's families are linked to.
    /// </summary>
    public class GetCentreDetailListingDto
    {
        public List<ServiceDto> Centres { get; set; }
    }
}
