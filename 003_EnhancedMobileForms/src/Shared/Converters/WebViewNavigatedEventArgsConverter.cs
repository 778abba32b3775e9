using System;
using System.Globalization;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// Hands a web view's Navigated event to a command as NavigatedEventArgs.
    /// </summary>
    public class WebViewNavigatedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is WebNavigatedEventArgs args ? new NavigatedEventArgs(args) : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
