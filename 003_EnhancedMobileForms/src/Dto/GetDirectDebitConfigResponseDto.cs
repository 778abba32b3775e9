using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A centre's direct-debit set-up: whether parents may set it up, the fees charged and the
    /// terms and conditions HTML.
    /// </summary>
    public class GetDirectDebitConfigResponseDto
    {
        public bool DirectDebitEnabled { get; set; }

        public string TermsAndConditions { get; set; }

        public List<FeeAndChargeDto> FeesAndCharges { get; set; }
    }
}
