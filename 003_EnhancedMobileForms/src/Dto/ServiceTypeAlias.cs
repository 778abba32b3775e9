/*
 * Optional before- or after-school alias for a service type, with None as the zero default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ServiceTypeAlias
    {
        None = 0,
        BeforeSchoolCare = 1,
        AfterSchoolCare = 2
    }
}
