/*
 * Hosts screens as dialog-style activities. OnCreate sets up a custom title bar, inflates the
 * subclass layout and, on screens at least phone width, sizes the window to a fraction of the
 * display. OnStart makes phone-width screens fill the whole display instead. Both title-bar
 * buttons go back the same way the system back key does. The generic subclass adds a typed view
 * model and binds the title text to it once the base setup has run.
 */
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Enhanced.Mobile.Android.Views.Base
{
    public abstract class BaseDialogView : MvxAppCompatActivity
    {
        protected abstract int LayoutId { get; }

        protected Button LeftButton => FindViewById<Button>(Resource.Id.leftButton);
        protected Button RightButton => FindViewById<Button>(Resource.Id.rightButton);
        protected RelativeLayout TitleBar => FindViewById<RelativeLayout>(Resource.Id.titleLayout);

        /// <summary>
        /// Portrait gives 0.9 and any other orientation 0.8, so a 2560x1600 landscape screen gives
        /// a 2048x1280 dialog.
        /// </summary>
        private double DialogMetricsPercentage => Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait ? 0.9 : 0.8;

        protected override void OnStart()
        {
            // Only phone-width screens fill the screen; wider ones keep the size set in OnCreate.
            if (this.IsLessThanPhoneWidth())
            {
                Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            }

            base.OnStart();
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Window features must be requested before content is set, so this comes ahead of
            // base.OnCreate and SetContentView.
            RequestWindowFeature(WindowFeatures.CustomTitle);
            base.OnCreate(bundle);

            SupportRequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(LayoutId);

            // Phone-width screens are filled in OnStart. Wider ones are scaled, so a
            // 1600x2560 portrait screen gives a 1440x2304 dialog.
            if (!this.IsLessThanPhoneWidth())
            {
                var metrics = Resources.DisplayMetrics;

                var width = (int)(metrics.WidthPixels * DialogMetricsPercentage);
                var height = (int)(metrics.HeightPixels * DialogMetricsPercentage);

                Window.SetLayout(width, height);
            }

            // Supplies the layout for the custom title requested at the top of this method.
            Window.SetFeatureInt(WindowFeatures.CustomTitle, Resource.Layout.ProgressBar);

            RightButton.Text = "Done";
            // Both buttons call OnBackPressed, so closing the dialog matches pressing the system
            // back key.
            RightButton.Click += (s, e) => OnBackPressed();

            LeftButton.Awesomify(FontAwesome.AngleLeft);
            LeftButton.Click += (s, e) => OnBackPressed();
        }

        /// <summary>
        /// Lets other code close the dialog through the same back path the buttons use.
        /// </summary>
        public void CloseDialog() 
        {
            OnBackPressed();
        }
    }


    public abstract class BaseDialogView<T> : BaseDialogView
        where T : BaseViewModel
    {
        TextView CustomTitle => FindViewById<TextView>(Resource.Id.screenTitle);

        /// <summary>
        /// Hides the untyped base property; the cast throws if the attached view model is not a T.
        /// </summary>
        public new T ViewModel
        {
            get { return (T)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Runs after base.OnCreate because CustomTitle is found in the content view set there.
            var bindingSetup = this.CreateBinding(CustomTitle);
            bindingSetup.To((T vm) => vm.NavigationItemTitle).Apply();
        }
    }
}
