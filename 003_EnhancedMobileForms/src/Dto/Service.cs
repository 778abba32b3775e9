using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A childcare centre. ApiService adds the enrolment and booking settings; DefaultService adds
    /// nothing.
    /// </summary>
    public class Service
    {
        #region Properties

        [Required] public virtual int ServiceId { get; set; }
        public virtual string Name { get; set; }
        /// <summary>
        /// Written "provider-service", for example "12-345" for provider 12 and service 345.
        /// </summary>
        public virtual string SupportId { get; set; }
        public virtual Address StreetAddress { get; set; }

        #endregion
    }
}
