namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// Answer of PaymentDetails/GetPaymentMethodUpdateRequest: the hosted page to load.
    /// </summary>
    public class UpdatePaymentMethodResultDto
    {
        public string RedirectUrl { get; set; }
    }
}
