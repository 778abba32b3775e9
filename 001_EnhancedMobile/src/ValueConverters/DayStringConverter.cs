using System;
using System.Globalization;
using MvvmCross.Converters;
using NodaTime;

namespace Enhanced.Mobile.ValueConverters
{
    /// <summary>
    /// Shows a calendar day as its day of the month, e.g. 2024-03-05 as "5".
    /// </summary>
    public sealed class DayStringConverter : MvxValueConverter<LocalDate, string>
    {
        protected override string Convert(LocalDate value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Day.ToString(culture ?? CultureInfo.CurrentCulture);
        }
    }
}
