using System;
using System.Globalization;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// Wraps an HTML string as a web view source, so a WebView shows the markup itself.
    /// </summary>
    public class HtmlWebSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new HtmlWebViewSource { Html = value as string };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
