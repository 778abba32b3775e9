/*
 * Carries the fixed identifiers and the editable contact fields that open the billing contact edit
 * screen. The five-argument constructor stores the provider, service and family identifiers and
 * the direct debit config, which stay read-only. The six-argument constructor chains to it first
 * and then prefills the contact fields from a contact. Two static helpers reduce the contact's
 * phones to one number and its building and street to one address line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class EditBillingContactParameters : IViewModelParameters
    {
        public EditBillingContactParameters(int providerId, Guid serviceId, int serviceQikKidsId, Guid familyId, GetDirectDebitConfigResponseDto directDebitConfig)
        {
            ProviderId = providerId;
            ServiceQikKidsId = serviceQikKidsId;
            FamilyId = familyId;
            DirectDebitConfig = directDebitConfig;
            ServiceId = serviceId;
        }

        /// <summary>
        /// The contact must not be null, because it is dereferenced directly. If HomeAddress is
        /// null, Suburb, State and Postcode become null and Address becomes an empty string.
        /// </summary>
        public EditBillingContactParameters(int providerId, Guid serviceId, int serviceQikKidsId, Guid familyId, GetDirectDebitConfigResponseDto directDebitConfig, ContactDto contact) :
            this(providerId, serviceId, serviceQikKidsId, familyId, directDebitConfig)
        {
            FirstName = contact.FirstName;
            LastName = contact.LastName;
            PhoneNumber = GetPhoneNumberFromContact(contact);
            Email = contact.Email;
            Address = GetFullAddressFromContact(contact);
            Suburb = contact.HomeAddress?.Suburb;
            State = contact.HomeAddress?.State;
            Postcode = contact.HomeAddress?.PostCode;
        }

        public int ProviderId { get; }
        public Guid ServiceId { get; }
        public int ServiceQikKidsId { get; }
        public Guid FamilyId { get; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Suburb { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }

        public GetDirectDebitConfigResponseDto DirectDebitConfig { get; }

        private static string GetPhoneNumberFromContact(ContactDto contact)
        {
            var phoneNumbers = new List<string> { contact.Mobile, contact.HomePhone, contact.WorkPhone }.Distinct();
            // Returns the first number that is not blank, preferring mobile, then home, then work.
            // For example, an empty mobile and a home number of "0400" give "0400". If all three
            // are blank, the result is null.
            return phoneNumbers.FirstOrDefault(number => !string.IsNullOrWhiteSpace(number));
        }

        private static string GetFullAddressFromContact(ContactDto contact)
        {
            var addressParts = new List<string>
            {
                contact.HomeAddress?.Building,
                contact.HomeAddress?.Address
            };

            // string.Join treats a null part as empty. A null building with address "12 Main St"
            // gives " 12 Main St", which Trim turns into "12 Main St".
            return string.Join(" ", addressParts).Trim();
        }
    }
}
