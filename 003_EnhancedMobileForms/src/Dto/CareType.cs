/*
 * Care types with explicit values one to fifteen. Zero has no member, so a default CareType
 * matches none of them, and reordering members keeps their numbers.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum CareType
    {
        LongDayCare = 1,
        OccasionalCare = 2,
        BeforeSchoolCare = 3,
        AfterCombinedSchoolCare = 4,
        FamilyDayCareCCMS = 5,
        InHomeCare = 6,
        VacationCare = 7,
        RegisteredCare = 8,
        NZCare = 9,
        NoSubsidy = 10,
        Kindergarten = 11,
        LDCKindergarten = 12,
        CentreBasedDayCare = 13,
        FamilyDayCareCCSS = 14,
        OutsideSchoolHoursCare = 15
    }
}
