using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// Shows a view while the value is false, or, with a parameter of true, while it is true. So a
    /// list bound to HasItems with true and its empty-state view bound to HasItems without a
    /// parameter are never shown together. A hidden view is Gone.
    /// </summary>
    public sealed class BoolVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibleWhen = parameter is bool visibleWhenTrue && visibleWhenTrue;

            return value == visibleWhen ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
