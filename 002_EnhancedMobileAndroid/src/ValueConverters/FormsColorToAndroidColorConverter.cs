using System;
using System.Globalization;
using MvvmCross.Converters;
using Xamarin.Forms.Platform.Android;
using FormsColor = Xamarin.Forms.Color;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// A view model's Xamarin.Forms colour as an Android colour. A row with no colour (null) gives no
    /// value, so the binding's fallback colour applies.
    /// </summary>
    public sealed class FormsColorToAndroidColorConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is FormsColor color ? (object)color.ToAndroid() : null;
        }
    }
}
