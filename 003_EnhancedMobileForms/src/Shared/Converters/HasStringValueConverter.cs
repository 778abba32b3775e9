using System;
using System.Globalization;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// True when the value is a string with something other than white space in it, so a view
    /// bound through it is hidden while its text is null or blank.
    /// </summary>
    public class HasStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
