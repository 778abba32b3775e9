using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// The contacts of one family at one service.
    /// </summary>
    public class GetContactDetailsDto
    {
        public List<ContactDto> Contacts { get; set; }
    }
}
