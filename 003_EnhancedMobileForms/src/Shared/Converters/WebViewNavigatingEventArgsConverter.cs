using System;
using System.Globalization;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// Hands a web view's Navigating event to a command as NavigatingEventArgs.
    /// </summary>
    public class WebViewNavigatingEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is WebNavigatingEventArgs args ? new NavigatingEventArgs(args) : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
