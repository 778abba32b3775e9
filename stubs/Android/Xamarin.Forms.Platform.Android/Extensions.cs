// Stand-in for Xamarin.Forms' Android embedding and colour extensions: a ContentPage hosted in a support
// Fragment (its view holds the page; the page appears when the fragment resumes and disappears when it pauses)
// and Forms colours converted to Android colours.
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = Android.Support.V4.App.Fragment;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public static class PageExtensions
    {
        /// <summary>A fragment showing the page. As with Forms' own embedding, a page with no parent is given the
        /// current Forms application (made when there is none).</summary>
        public static Fragment CreateSupportFragment(this ContentPage view, AContext context)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init() before this");
            }

            if (view.Parent == null)
            {
                view.Parent = Application.Current ?? new Application();
            }

            return new FormsPageFragment(view);
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
        {
            return new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
        }

        public static AColor ToAndroid(this Color self, Color defaultColor) => self.IsDefault ? defaultColor.ToAndroid() : self.ToAndroid();

        public static Color ToColor(this AColor color) => Color.FromRgba(color.R, color.G, color.B, color.A);
    }

    /// <summary>The support fragment a Forms page is embedded in.</summary>
    public class FormsPageFragment : Fragment
    {
        private bool _appeared;

        public FormsPageFragment()
        {
        }

        public FormsPageFragment(Page page)
        {
            Page = page;
        }

        public Page Page { get; }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new FormsPageView(inflater.Context, Page);
        }

        public override void OnResume()
        {
            base.OnResume();
            if (Page != null && !_appeared)
            {
                _appeared = true;
                Page.SendAppearing();
            }
        }

        public override void OnPause()
        {
            if (Page != null && _appeared)
            {
                _appeared = false;
                Page.SendDisappearing();
            }

            base.OnPause();
        }

        public override string ToString() => base.ToString() + (Page != null ? " page=" + Page.GetType().Name : string.Empty);
    }

    /// <summary>The view standing for a Forms page (the page is not drawn).</summary>
    public class FormsPageView : FrameLayout
    {
        public FormsPageView(AContext context, Page page) : base(context)
        {
            Page = page;
        }

        public Page Page { get; }
    }
}
