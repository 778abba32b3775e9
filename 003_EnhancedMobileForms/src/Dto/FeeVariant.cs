/*
 * Explicit values one to twelve. Zero has no member, so a default FeeVariant matches no variant.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum FeeVariant
    {
        Normal = 1,
        StdAbs = 2,
        AddAbs = 3,
        Holiday = 4,
        TwentyFourHourCare = 5,
        CessationOfCare = 6,
        PupilFreeDay = 7,
        ZeroFeeSession = 8,
        MakeUpDay = 9,
        AdditionalHours = 10,
        PupilFreeDayAbs = 11,
        PupilFreeDayAddAbs = 12
    }
}
