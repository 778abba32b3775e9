using System;
using System.Globalization;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// The Font Awesome character a row shows at its end: a check mark, an arrow for a row that
    /// opens more, or nothing. The view must use the Font Awesome font.
    /// </summary>
    public sealed class AccessoryIndicatorConverter : MvxValueConverter<AccessoryType, string>
    {
        protected override string Convert(AccessoryType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case AccessoryType.Checkmark:
                    return FontAwesomeManager.GetGlyph(FontAwesome.Check);
                case AccessoryType.DisclosureIndicator:
                    return FontAwesomeManager.GetGlyph(FontAwesome.AngleRight);
                default:
                    return FontAwesomeManager.GetGlyph(FontAwesome.None);
            }
        }
    }
}
