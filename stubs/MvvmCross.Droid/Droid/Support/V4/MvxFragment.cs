// Stand-in for MvvmCross's MvxFragment (written from this app's calls): a support fragment that shows a view
// model. The view model is set by whoever makes the fragment (the presenter, a pager adapter, a tab host) or
// else comes from the request its arguments name (or is a new one of its view model type); it becomes the
// binding context's data context; the fragment lifecycle drives the view model's (OnCreate -> ViewCreated,
// OnStart -> ViewAppearing, OnResume -> ViewAppeared, OnPause -> ViewDisappearing, OnStop ->
// ViewDisappeared, OnDestroy -> ViewDestroy); the bindings made for its view are undone with the view.
// BindingInflate inflates a layout whose MvxBind attributes read the view model.
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : Fragment, IMvxAndroidView
    {
        private IMvxViewModel _viewModel;

        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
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

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)BindingContext).BindingInflate(resourceId, viewGroup);
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            return ((IMvxAndroidBindingContext)BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (ViewModel == null)
            {
                ViewModel = MvxViewModelRequests.LoadFor(this, Arguments);
                MvxSavedViewModelState.Reload(ViewModel, savedInstanceState);
            }

            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsRemoving || Activity == null || Activity.IsFinishing);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            MvxSavedViewModelState.Save(ViewModel, outState);
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment, IMvxAndroidView<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
