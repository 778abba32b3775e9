/*
 * Ties a contact record to the service, provider and family it belongs to.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    using System;
    using Dto;

    public class FamilyServiceContactModel
    {
        public Guid ServiceId { get; set; }

        public int ProviderId { get; set; }

        public Guid FamilyId { get; set; }

        public ContactDto Contact { get; set; }
    }
}
