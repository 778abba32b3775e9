/*
 * Carries terms and conditions HTML to the screen that displays it. The text is stored unchanged
 * and cannot be altered after construction.
 */
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Billing
{
    public class TermsAndConditionsParameters : IViewModelParameters
    {
        public TermsAndConditionsParameters(string termsAndConditionsHtml)
        {
            TermsAndConditionsHtml = termsAndConditionsHtml;
        }

        public string TermsAndConditionsHtml { get; }
    }
}
