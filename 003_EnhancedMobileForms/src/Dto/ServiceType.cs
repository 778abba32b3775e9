/*
 * Care kinds numbered 1 to 11; the default value 0 matches no member, so an unset ServiceType has
 * no name.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ServiceType
    {
        LongDayCare = 1,
        OccasionalCare = 2,
        BeforeSchoolCare = 3,
        AfterSchoolCare = 4,
        FamilyDayCare = 5,
        InHomeCare = 6,
        VacationCare = 7,
        RegisteredCare = 8,
        NewZealandCare = 9,
        NonSubsidised = 10,
        Kindergarten = 11
    }
}
