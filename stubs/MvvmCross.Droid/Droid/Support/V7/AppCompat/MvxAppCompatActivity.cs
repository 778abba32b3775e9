// Stand-in for MvvmCross's MvxAppCompatActivity (written from this app's calls): an AppCompat activity that
// shows a view model. Its view model is the one the presenter's request carried in the intent (or a new one
// of its view model type); it becomes the binding context's data context; the Android lifecycle drives the
// view model's (OnCreate -> ViewCreated, OnStart -> ViewAppearing, OnResume -> ViewAppeared, OnPause ->
// ViewDisappearing, OnStop -> ViewDisappeared, OnDestroy -> ViewDestroy); SetContentView(layout) binds the
// layout's MvxBind attributes. Unless the activity is itself waiting for setup (a setup monitor, the splash
// screen), setup is finished before it is created.
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using MvvmCross.Platforms.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public class MvxAppCompatActivity : AppCompatActivity, IMvxAndroidView
    {
        private IMvxViewModel _viewModel;

        public MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            if (!(this is IMvxSetupMonitor) && MvxSetupExtensions.RegisteredSetupType != null)
            {
                MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            }

            base.OnCreate(bundle);
            if (ViewModel == null)
            {
                ViewModel = MvxViewModelRequests.LoadFor(this, Intent?.Extras);
                MvxSavedViewModelState.Reload(ViewModel, bundle);
            }

            ViewModel?.ViewCreated();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
            BindingContext.ClearAllBindings();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            MvxSavedViewModelState.Save(ViewModel, outState);
        }

        /// <summary>
        /// Inflates the layout through the binding context, so its MvxBind attributes read the view model.
        /// </summary>
        public override void SetContentView(int layoutResID)
        {
            var content = (ViewGroup)FindViewById(global::Android.Resource.Id.Content);
            var view = ((IMvxAndroidBindingContext)BindingContext).BindingInflate(layoutResID, content, false);
            SetContentView(view, view.LayoutParameters);
        }
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity, IMvxAndroidView<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
