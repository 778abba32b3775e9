namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// A family's direct-debit details at one centre. HasPaymentDetails is false until one has
    /// been set up; the account fields are then empty.
    /// </summary>
    public class GetPaymentDetailsDto
    {
        public bool HasPaymentDetails { get; set; }

        public int PaymentGatewayAccountId { get; set; }

        public string PaymentMethod { get; set; }

        public string AccountName { get; set; }

        public string AccountNumber { get; set; }
    }
}
