/*
 * Holds the contact and address details for billing under a provider, service and family, and
 * builds itself from edit parameters by copying each matching field.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    using System;
    using Parameters.Billing;

    public class BillingContactModel
    {
        public int ProviderId { get; set; }

        public Guid ServiceId { get; set; }

        public Guid FamilyId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PhoneNumber { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string Suburb { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        /// <summary>
        /// Copies all eleven values one to one with no checks or trimming, so null strings stay
        /// null; a null parameters argument throws NullReferenceException.
        /// </summary>
        public static BillingContactModel FromParameter(EditBillingContactParameters parameters)
        {
            return new BillingContactModel
            {
                ProviderId = parameters.ProviderId,
                ServiceId = parameters.ServiceId,
                FamilyId = parameters.FamilyId,
                FirstName = parameters.FirstName,
                LastName = parameters.LastName,
                PhoneNumber = parameters.PhoneNumber,
                Email = parameters.Email,
                Address = parameters.Address,
                Suburb = parameters.Suburb,
                State = parameters.State,
                Postcode = parameters.Postcode
            };
        }
    }
}
