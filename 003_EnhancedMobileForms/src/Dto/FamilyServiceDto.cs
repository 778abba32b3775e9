using System;
using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// One service of the parent with the families linked to it there.
    /// </summary>
    public class FamilyServiceDto
    {
        public int ProviderId { get; set; }

        public string ServiceName { get; set; }

        public Guid ServiceId { get; set; }

        public int ServiceQikKidsId { get; set; }

        public bool IsEnterprise { get; set; }

        public IEnumerable<FamilyDto> Families { get; set; }
    }
}
