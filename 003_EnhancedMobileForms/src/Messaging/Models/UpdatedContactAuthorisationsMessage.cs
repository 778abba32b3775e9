/*
 * Message payload pairing a contact's child authorisations with the service, provider, family and
 * contact identifiers they apply to.
 */
using System;
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Forms.Messaging.Models
{
    public class UpdatedContactAuthorisationsMessage
    {
        public Guid ServiceId { get; set; }

        public int ProviderId { get; set; }

        public Guid FamilyId { get; set; }

        public Guid ContactId { get; set; }

        public ChildAuthorisationDto[] ChildAuthorisations { get; set; }
    }
}
