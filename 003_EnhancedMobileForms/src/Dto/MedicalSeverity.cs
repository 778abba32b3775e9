/*
 * Numbered zero to three, with NotApplicable at zero as the default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum MedicalSeverity
    {
        NotApplicable = 0,

        Mild = 1,

        Moderate = 2,

        Severe = 3
    }
}
