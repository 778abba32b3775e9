using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// The centres whose name matches a search term.
    /// </summary>
    public class GetCentresQueryResponse
    {
        public List<ServiceDto> Centres { get; set; }
    }
}
