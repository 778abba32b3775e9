// Stand-in for Mono.Android's Java.Util.Calendar: the device's local clock, read field by field.
using System;

namespace Java.Util
{
    public enum CalendarField
    {
        Era = 0,
        Year = 1,
        Month = 2,
        WeekOfYear = 3,
        WeekOfMonth = 4,
        Date = 5,
        DayOfMonth = 5,
        DayOfYear = 6,
        DayOfWeek = 7,
        AmPm = 9,
        Hour = 10,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
        Millisecond = 14,
    }

    public class Calendar : Java.Lang.Object
    {
        private DateTime _time;

        protected Calendar(DateTime time)
        {
            _time = time;
        }

        /// <summary>A calendar set to now, in the device's time zone.</summary>
        public static Calendar Instance => new Calendar(DateTime.Now);

        public long TimeInMillis
        {
            get => new DateTimeOffset(_time).ToUnixTimeMilliseconds();
            set => _time = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }

        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Era: return 1;
                case CalendarField.Year: return _time.Year;
                // Java counts months from 0 (January) and days of the week from 1 (Sunday).
                case CalendarField.Month: return _time.Month - 1;
                case CalendarField.DayOfMonth: return _time.Day;
                case CalendarField.DayOfYear: return _time.DayOfYear;
                case CalendarField.DayOfWeek: return (int)_time.DayOfWeek + 1;
                case CalendarField.AmPm: return _time.Hour < 12 ? 0 : 1;
                case CalendarField.Hour: return _time.Hour % 12;
                case CalendarField.HourOfDay: return _time.Hour;
                case CalendarField.Minute: return _time.Minute;
                case CalendarField.Second: return _time.Second;
                case CalendarField.Millisecond: return _time.Millisecond;
                // The week rule is fixed to weeks starting on Sunday, with week 1 holding January
                // 1st, so 31 December may give 53; Java takes both settings from the calendar's
                // locale and can give week 1 there.
                case CalendarField.WeekOfYear: return System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(_time, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                case CalendarField.WeekOfMonth: return (_time.Day + (int)new DateTime(_time.Year, _time.Month, 1).DayOfWeek - 1) / 7 + 1;
                default: throw new ArgumentOutOfRangeException(nameof(field));
            }
        }
    }
}
