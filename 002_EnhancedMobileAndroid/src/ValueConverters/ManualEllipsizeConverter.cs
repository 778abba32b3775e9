using System;
using System.Globalization;
using Android.Content;
using Enhanced.Mobile.Android.Infrastructure;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// Shortens a text longer than the given length to that length, its end replaced by "...", so
    /// that with 25 a 30-character name shows as its first 22 characters and "...". Given a Context as
    /// the parameter, it shortens only on phone-width screens.
    /// </summary>
    public sealed class ManualEllipsizeConverter : MvxValueConverter<string, string>
    {
        private const string Ellipsis = "...";
        private readonly int _maximumLength;

        public ManualEllipsizeConverter(int maximumLength)
        {
            _maximumLength = maximumLength;
        }

        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Length <= _maximumLength)
            {
                return value;
            }

            if (parameter is Context context && !context.IsLessThanPhoneWidth())
            {
                return value;
            }

            return value.Substring(0, _maximumLength - Ellipsis.Length) + Ellipsis;
        }
    }
}
