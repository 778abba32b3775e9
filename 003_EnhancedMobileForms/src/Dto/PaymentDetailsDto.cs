namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// One saved payment method of the family at one service.
    /// </summary>
    public class PaymentDetailsDto
    {
        public int GatewayAccountId { get; set; }

        public string ServiceName { get; set; }

        public string PaymentMethod { get; set; }

        public string AccountName { get; set; }

        public string AccountNumber { get; set; }
    }
}
