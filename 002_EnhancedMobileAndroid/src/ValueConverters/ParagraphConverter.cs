using System;
using System.Globalization;
using System.Linq;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// Lays a text out as paragraphs: each line of the text (Windows or Unix line ends) becomes a
    /// paragraph, trimmed, with one blank line between paragraphs and blank lines dropped. A
    /// one-line text only loses its surrounding spaces.
    /// </summary>
    public sealed class ParagraphConverter : MvxValueConverter<string, string>
    {
        private static readonly string[] LineBreaks = { "\r\n", "\r", "\n" };

        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var paragraphs = value
                .Split(LineBreaks, StringSplitOptions.None)
                .Select(line => line.Trim())
                .Where(line => line.Length > 0);

            return string.Join("\n\n", paragraphs);
        }
    }
}
