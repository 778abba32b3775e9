namespace Enhanced.Mobile.Forms.Shared.Models
{
    using System;

    /// <summary>
    /// The service half of a family-service pair. ServiceId is the parents API's Guid and
    /// ServiceQikKidsId the int id that billing and enrol use.
    /// </summary>
    public class ServiceModel
    {
        public int ProviderId { get; set; }

        public string ServiceName { get; set; }

        public Guid ServiceId { get; set; }

        public int ServiceQikKidsId { get; set; }

        public bool IsEnterprise { get; set; }
    }
}
