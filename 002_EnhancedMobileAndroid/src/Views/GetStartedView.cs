/*
 * Shows a start screen with a logo, two icon-headed text blocks and one action button, all bound
 * to GetStartedViewModel. AdditionalSetup fills in the fixed logo image and the icon styling, and
 * ApplyBindingSet binds the texts and the button's command and title. A weak subscription to
 * CanAction switches the button between a readable label and a spinner, and OnDestroyView disposes
 * that subscription together with the view whose widgets it updates.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;

using Android.Widget;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Forms.Resources;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.ViewModels.Shared;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.WeakSubscription;
using Xamarin.Forms.Platform.Android;
using GravityFlags = Android.Views.GravityFlags;

namespace Enhanced.Mobile.Android.Views
{
    [Register("enhanced.mobile.android.views.GetStartedView")]
    public class GetStartedView : BaseFragment<GetStartedViewModel>
    {
        protected override int FragmentId => Resource.Layout.GetStartedView;

        public override bool HasAccessToMenu => true;

        /// <summary>
        /// Each of these properties calls FindViewById on the current View every time it is read,
        /// so they work only while the fragment's view exists and they return the widget of the
        /// current view rather than a cached one.
        /// </summary>
        private ImageView Logo => View.FindViewById<ImageView>(Resource.Id.Logo);
        private TextView EnrolIcon => View.FindViewById<TextView>(Resource.Id.EnrolIconTextView);
        private TextView EnrolHeader => View.FindViewById<TextView>(Resource.Id.EnrolTitleTextView);
        private TextView EnrolText => View.FindViewById<TextView>(Resource.Id.EnrolTextTextView);
        private TextView ObvitroIcon => View.FindViewById<TextView>(Resource.Id.ObvitroIconTextView);
        private TextView ObvitroHeader => View.FindViewById<TextView>(Resource.Id.ObvitroTitleTextView);
        private TextView ObvitroText => View.FindViewById<TextView>(Resource.Id.ObvitroTextTextView);
        private Button ActionButton => View.FindViewById<Button>(Resource.Id.ActionButton);
        private ProgressBar Spinner => View.FindViewById<ProgressBar>(Resource.Id.Spinner);
        
        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            // The logo is a fixed drawable, so it is loaded once as a bitmap through the converter
            // at its XLarge size rather than bound to the view model.
            var uriToBitmapConverter = new UriToBitmapConverter(ViewModels.Obvitro.ImageViewModel.ConverterSize.XLarge);
            Logo.SetImageBitmap(uriToBitmapConverter.GetResourceBitmap(this.Resources, Resource.Drawable.EnhancedLogo));

            // Colors.Primary is a Xamarin.Forms colour; ToAndroid converts it to an Android
            // colour, so both icons use the same primary colour.
            EnrolIcon.SetTextColor(Colors.Primary.ToAndroid());
            EnrolIcon.Awesomify(Android.Controls.FontAwesome.Calendar);

            ObvitroIcon.SetTextColor(Colors.Primary.ToAndroid());
            ObvitroIcon.Awesomify(Android.Controls.FontAwesome.Child);
        }

        #region Bind

        protected override void ApplyBindingSet()
        {
            // The base class's bindings are applied before this view's own set is built.
            base.ApplyBindingSet();

            var set = this.CreateBindingSet<GetStartedView, GetStartedViewModel>();

            set.Bind(EnrolHeader).To(vm => vm.EnrolHeader);
            set.Bind(EnrolText).To(vm => vm.EnrolText);

            set.Bind(ObvitroHeader).To(vm => vm.ObvitroHeader);
            set.Bind(ObvitroText).To(vm => vm.ObvitroText);

            // With no For, MvvmCross binds the command to the button's click; the next line binds
            // its Text separately, so the label follows ActionTitle.
            set.Bind(ActionButton).To(vm => vm.ActionCommand);
            set.Bind(ActionButton).For(x => x.Text).To(vm => vm.ActionTitle);
            
            set.Apply();

            // Kept so OnDestroyView can dispose it; the weak subscription does not keep this
            // fragment alive from the view model side.
            _canActionSubscription = ViewModel.WeakSubscribe(
                () => ViewModel.CanAction,
                ViewModelOnCanActionPropertyChanged);
            // The handler reads ViewModel.CanAction directly and ignores its arguments, so calling
            // it with nulls sets the button and spinner to the current state before any change is
            // raised.
            ViewModelOnCanActionPropertyChanged(null, null);
        }

        /// <summary>
        /// The busy state is shown in place: when CanAction is false the label turns transparent,
        /// so the button keeps its size, and the spinner becomes visible; when it is true the label
        /// is white and the spinner is Gone, which also removes it from the layout.
        /// </summary>
        private void ViewModelOnCanActionPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (ViewModel.CanAction)
            {
                ActionButton.SetTextColor(Color.White);
                Spinner.Visibility = global::Android.Views.ViewStates.Gone;
            }
            else
            {
                ActionButton.SetTextColor(Color.Transparent);
                Spinner.Visibility = global::Android.Views.ViewStates.Visible;
            }
        }

        #endregion

        #region Lifecycle

        public override void OnDestroyView()
        {
            // Disposed with the view the handler updates; the next view's first resume subscribes
            // again. Guarded and nulled so a repeated call does not dispose twice.
            if (_canActionSubscription != null)
            {
                _canActionSubscription.Dispose();
                _canActionSubscription = null;
            }

            base.OnDestroyView();
        }
        
        private IDisposable _canActionSubscription;

        #endregion
    }
}
