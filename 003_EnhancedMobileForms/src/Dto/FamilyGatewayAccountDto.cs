using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// The billing contact and redirects sent when asking for the direct-debit request page.
    /// </summary>
    public class FamilyGatewayAccountDto
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string EmailAddress { get; set; }

        public string PhoneNumber { get; set; }

        public string BillingAddressLine1 { get; set; }

        public string BillingAddressLine2 { get; set; }

        public string BillingSuburb { get; set; }

        public string BillingState { get; set; }

        public string BillingPostcode { get; set; }

        public string SuccessRedirect { get; set; }

        public string FailureRedirect { get; set; }

        /// <summary>
        /// The model holds the address in one line, so BillingAddressLine2 stays empty. The
        /// redirects are left for the caller to set.
        /// </summary>
        public static FamilyGatewayAccountDto FromModel(BillingContactModel model)
        {
            return new FamilyGatewayAccountDto
            {
                FirstName = model.FirstName,
                LastName = model.LastName,
                EmailAddress = model.Email,
                PhoneNumber = model.PhoneNumber,
                BillingAddressLine1 = model.Address,
                BillingAddressLine2 = string.Empty,
                BillingSuburb = model.Suburb,
                BillingState = model.State,
                BillingPostcode = model.Postcode
            };
        }
    }
}
