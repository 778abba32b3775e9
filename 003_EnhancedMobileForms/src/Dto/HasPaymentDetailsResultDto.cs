namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// Answer of PaymentDetails/HasPaymentMethodDetails. Message is shown when there are no details.
    /// </summary>
    public class HasPaymentDetailsResultDto
    {
        public bool HasPaymentMethodDetails { get; set; }

        public string Message { get; set; }
    }
}
