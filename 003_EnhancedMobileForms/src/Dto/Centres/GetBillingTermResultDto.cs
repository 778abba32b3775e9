namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// How a centre bills the family, as text: the terms (e.g. "14 days") and the frequency.
    /// </summary>
    public class GetBillingTermResultDto
    {
        public string BillingTerms { get; set; }

        public string BillingFrequency { get; set; }
    }
}
