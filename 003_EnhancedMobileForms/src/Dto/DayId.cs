/*
 * Numbers fourteen days from zero, Week1Monday 0 to Week2Sunday 13, so week two starts at 7.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum DayId
    {
        Week1Monday = 0,
        Week1Tuesday,
        Week1Wednesday,
        Week1Thursday,
        Week1Friday,
        Week1Saturday,
        Week1Sunday,
        Week2Monday,
        Week2Tuesday,
        Week2Wednesday,
        Week2Thursday,
        Week2Friday,
        Week2Saturday,
        Week2Sunday
    }
}
