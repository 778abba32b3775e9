namespace Enhanced.Mobile.Forms.Services
{
    /// <summary>
    /// The addresses the direct-debit provider's pages send the web view to when the payment
    /// details were saved or could not be saved. The app compares each page address to these.
    /// </summary>
    public class DirectDebitConfiguration
    {
        public string SuccessRedirectUrl { get; set; }

        public string FailureRedirectUrl { get; set; }
    }
}
