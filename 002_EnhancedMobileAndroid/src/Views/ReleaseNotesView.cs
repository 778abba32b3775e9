/*
 * Shows release notes in a dialog-themed activity. The text is bound to the view model's
 * ReleaseNotes, a fixed screenshot drawable is loaded as a bitmap, and the left dialog button is
 * hidden.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.ViewModels.Shared;
using Java.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using Xamarin.Essentials;
using Java.Lang;
using Android.Support.V7.Widget;
using Android.Views;

namespace Enhanced.Mobile.Android.Views
{
    [Activity(Theme = "@style/Enhanced.Theme.Dialog")]
    public class ReleaseNotesView : BaseDialogView<ReleaseNotesViewModel>
    {
        protected override int LayoutId => Resource.Layout.ReleaseNotesView;

        /// <summary>
        /// Both properties look up their widget with FindViewById each time they are read.
        /// </summary>
        private TextView ReleaseNotesText => FindViewById<TextView>(Resource.Id.ReleaseNotesText);
        private ImageView Screenshot => FindViewById<ImageView>(Resource.Id.ScreenshotImage);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var set = this.CreateBindingSet <ReleaseNotesView, ReleaseNotesViewModel>();
            set.Bind(ReleaseNotesText).To(vm => vm.ReleaseNotes);

            set.Apply();

            // The screenshot is loaded once from a drawable at XLarge size rather than bound,
            // since no view model property supplies it.
            var uriToBitmapConverter = new UriToBitmapConverter(ViewModels.Obvitro.ImageViewModel.ConverterSize.XLarge);
            Screenshot.SetImageBitmap(uriToBitmapConverter.GetResourceBitmap(this.Resources, Resource.Drawable.ReleaseNotesImage));

            // LeftButton comes from the base dialog view; setting it to Gone also removes its
            // space from the layout.
            LeftButton.Visibility = ViewStates.Gone;
        }
    }
}
