using System;
using System.Linq;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A family contact as the parents API returns it, with the contact's authorisations for each
    /// child.
    /// </summary>
    public class ContactDto
    {
        public Guid ContactId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Built from the names, so it follows an edit of either.
        /// </summary>
        public string FullName => $"{FirstName} {LastName}".Trim();

        public string Relationship { get; set; }

        /// <summary>
        /// The contact type as the centre words it, e.g. "Primary contact" or "Must not collect".
        /// </summary>
        public string ContactTypeLabel { get; set; }

        public KioskAuthorisation KioskAuthorisation { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public string HomePhone { get; set; }

        public string WorkPhone { get; set; }

        public AddressDto HomeAddress { get; set; }

        /// <summary>
        /// The home address as the details screen shows it: building, street, then suburb, state
        /// and postcode.
        /// </summary>
        public string AddressLine1 => HomeAddress?.Building;

        public string AddressLine2 => HomeAddress?.Address;

        public string AddressLine3 => string.Join(" ", new[] { HomeAddress?.Suburb, HomeAddress?.State, HomeAddress?.PostCode }.Where(part => !string.IsNullOrWhiteSpace(part)));

        public ChildAuthorisationDto[] ChildAuthorisations { get; set; }
    }
}
