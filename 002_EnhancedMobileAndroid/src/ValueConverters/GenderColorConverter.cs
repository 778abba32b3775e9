using System;
using System.Globalization;
using Enhanced.Mobile.Forms.Dto;
using MvvmCross.Converters;
using Color = Android.Graphics.Color;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// The colour of a child's icon: blue for a boy, pink for a girl.
    /// </summary>
    public sealed class GenderColorConverter : MvxValueConverter<Gender, Color>
    {
        private static readonly Color MaleColor = Color.ParseColor("#2C6FB7");
        private static readonly Color FemaleColor = Color.ParseColor("#D6408B");

        protected override Color Convert(Gender value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == Gender.Male ? MaleColor : FemaleColor;
        }
    }
}
