using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// Shows a view while the value is null, or, with a parameter of true, once it has a value. A
    /// spinner bound without a parameter and the text bound with true take turns: the spinner until
    /// the value arrives, then the text. A hidden view is Gone.
    /// </summary>
    public sealed class NullableVisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibleWhenSet = parameter is bool visibleWhenTrue && visibleWhenTrue;

            return (value != null) == visibleWhenSet ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
