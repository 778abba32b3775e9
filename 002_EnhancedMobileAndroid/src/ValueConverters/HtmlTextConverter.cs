using System;
using System.Globalization;
using Android.Text;
using Java.Lang;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// Text written as HTML, shown formatted: paragraphs and line breaks kept, tags gone.
    /// </summary>
    public sealed class HtmlTextConverter : MvxValueConverter<string, ICharSequence>
    {
        protected override ICharSequence Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return Html.FromHtml(value ?? string.Empty, FromHtmlOptions.ModeLegacy);
        }
    }
}
