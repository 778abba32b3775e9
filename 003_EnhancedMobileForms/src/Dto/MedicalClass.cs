/*
 * Numbered zero to three, with Medical at zero as the default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum MedicalClass
    {
        Medical = 0,

        Allergy = 1,

        Note = 2,

        Dietary = 3
    }
}
