using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// True when the value is a command, e.g. to show a "Try again" button only when there is a
    /// retry to run.
    /// </summary>
    public class HasCommandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is ICommand;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
