using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;

namespace Enhanced.Mobile.Android.Controls
{
    /// <summary>
    /// Shows FontAwesome icons in text views and buttons: the solid Font Awesome font from the app's
    /// assets, and each icon's character in it.
    /// </summary>
    public static class FontAwesomeManager
    {
        private const string AwesomeFontSolidAsset = "FontAwesomeSolid.ttf";

        private static readonly IReadOnlyDictionary<FontAwesome, string> Glyphs = new Dictionary<FontAwesome, string>
        {
            { FontAwesome.None, string.Empty },
            { FontAwesome.AngleLeft, "\uf104" },
            { FontAwesome.AngleRight, "\uf105" },
            { FontAwesome.Bars, "\uf0c9" },
            { FontAwesome.Calendar, "\uf133" },
            { FontAwesome.Check, "\uf00c" },
            { FontAwesome.ChevronRight, "\uf054" },
            { FontAwesome.Child, "\uf1ae" },
            { FontAwesome.Cog, "\uf013" },
            { FontAwesome.CreditCard, "\uf09d" },
            { FontAwesome.Download, "\uf019" },
            { FontAwesome.Eye, "\uf06e" },
            { FontAwesome.Filter, "\uf0b0" },
            { FontAwesome.Information, "\uf129" },
            { FontAwesome.Link, "\uf0c1" },
            { FontAwesome.ListOrderedList, "\uf0cb" },
            { FontAwesome.PencilSquareOutline, "\uf044" },
            { FontAwesome.Picture, "\uf03e" },
            { FontAwesome.PlayCircleOutline, "\uf144" },
            { FontAwesome.Share, "\uf064" },
            { FontAwesome.SignOut, "\uf2f5" },
            { FontAwesome.Sliders, "\uf1de" },
            { FontAwesome.StoreAlt, "\uf54f" },
            { FontAwesome.Book, "\uf02d" },
            { FontAwesome.Home, "\uf015" },
            { FontAwesome.Group, "\uf0c0" },
        };

        private static Typeface _awesomeFontSolid;

        /// <summary>
        /// Loaded from the assets on first use and shared afterwards.
        /// </summary>
        public static Typeface AwesomeFontSolid =>
            _awesomeFontSolid ?? (_awesomeFontSolid = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, AwesomeFontSolidAsset));

        /// <summary>
        /// The icon's character, e.g. "\uf015" for Home; None gives an empty string.
        /// </summary>
        public static string GetGlyph(FontAwesome icon)
        {
            return Glyphs[icon];
        }

        /// <summary>
        /// Makes the view show the icon: the solid Font Awesome font and the icon's character as its
        /// only text.
        /// </summary>
        public static void Awesomify(this TextView textView, FontAwesome icon)
        {
            textView.SetTypeface(AwesomeFontSolid, TypefaceStyle.Normal);
            textView.Text = GetGlyph(icon);
        }
    }
}
