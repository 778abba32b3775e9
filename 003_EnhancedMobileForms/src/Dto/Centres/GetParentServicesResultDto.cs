using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// HasPartialServices is set when some services could not be read.
    /// </summary>
    public class GetParentServicesResultDto
    {
        public bool HasPartialServices { get; set; }

        public List<FamilyServiceDto> FamilyServices { get; set; }
    }
}
