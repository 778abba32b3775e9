using System;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// A centre (service) with its contact details. ServiceId is the parents API's Guid;
    /// ServiceQikKidsId is the int id that linking a family takes.
    /// </summary>
    public class ServiceDto
    {
        public int ProviderId { get; set; }

        public Guid ServiceId { get; set; }

        public int ServiceQikKidsId { get; set; }

        public string Name { get; set; }

        public AddressDto Address { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string Abn { get; set; }
    }
}
