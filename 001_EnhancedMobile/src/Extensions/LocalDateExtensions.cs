using NodaTime;

namespace Enhanced.Mobile.Extensions
{
    public static class LocalDateExtensions
    {
        /// <summary>
        /// The first day of the week holding this date, for a week that starts on firstDayOfWeek;
        /// e.g. Wednesday the 10th with Sunday gives Sunday the 7th, and a Sunday gives itself.
        /// </summary>
        public static LocalDate GetWeekStart(this LocalDate localDate, IsoDayOfWeek firstDayOfWeek)
        {
            return localDate.With(DateAdjusters.PreviousOrSame(firstDayOfWeek));
        }

        /// <summary>
        /// The last day of the week holding this date, for a week that ends on lastDayOfWeek;
        /// e.g. Wednesday the 10th with Saturday gives Saturday the 13th.
        /// </summary>
        public static LocalDate GetWeekEnd(this LocalDate localDate, IsoDayOfWeek lastDayOfWeek)
        {
            return localDate.With(DateAdjusters.NextOrSame(lastDayOfWeek));
        }

        public static LocalDate GetMonthStart(this LocalDate localDate)
        {
            return localDate.With(DateAdjusters.StartOfMonth);
        }
    }
}
