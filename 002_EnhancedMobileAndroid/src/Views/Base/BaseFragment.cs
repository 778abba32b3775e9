using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using Color = Android.Graphics.Color;

namespace Enhanced.Mobile.Android.Views.Base
{
    /// <summary>
    /// What the presenter needs to know of a screen fragment before it shows it.
    /// </summary>
    internal interface IBaseFragment
    {
        bool AddToBackStack { get; }
    }

    /// <summary>
    /// A screen shown in the drawer's fragment container. Its view is FragmentId, inflated with its
    /// bindings; AdditionalSetup runs once the view exists, and ApplyBindingSet on the first resume
    /// after that (again after the view is rebuilt). The base bindings show the view model's title
    /// in the drawer's title bar. Each resume gives the drawer's top bar this screen's tint and opens
    /// or blocks the menu for it.
    /// </summary>
    public abstract class BaseFragment<T> : MvxFragment<T>, IBaseFragment
        where T : BaseViewModel
    {
        private const string CurrentPageIndexKey = "CurrentPageIndex";
        private bool _bindingSet;

        protected abstract int FragmentId { get; }

        /// <summary>
        /// True for a screen reached from the menu (the menu button shows), false for one pushed
        /// over another (the back button leads back instead).
        /// </summary>
        public abstract bool HasAccessToMenu { get; }

        public virtual bool AddToBackStack => true;

        /// <summary>
        /// The top bar's colour while this screen shows, as an ARGB value; the app's primary
        /// colour unless a screen says otherwise.
        /// </summary>
        public virtual int TintColor => ContextCompat.GetColor(Context, Resource.Color.primary);

        /// <summary>
        /// A page position the screen keeps across pauses and re-creation, e.g. the calendar's month
        /// or an image pager's image.
        /// </summary>
        protected int? CurrentPageIndex { get; set; }

        /// <summary>
        /// The drawer this screen is shown in; null in any other activity.
        /// </summary>
        protected DrawerView Drawer => Activity as DrawerView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState != null && savedInstanceState.ContainsKey(CurrentPageIndexKey))
            {
                CurrentPageIndex = savedInstanceState.GetInt(CurrentPageIndexKey);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(FragmentId, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            AdditionalSetup(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Bindings are applied once per view, not on every resume.
            if (!_bindingSet)
            {
                try
                {
                    ApplyBindingSet();
                }
                finally
                {
                    _bindingSet = true;
                }
            }

            var drawer = Drawer;
            if (drawer == null)
            {
                return;
            }

            drawer.TopBar.SetBackgroundColor(new Color(TintColor));

            if (HasAccessToMenu)
            {
                drawer.AllowAccessToMenu();
            }
            else
            {
                drawer.BlockAccessToMenu();
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // The view's bindings went with it, so the next view gets its own.
            _bindingSet = false;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            if (CurrentPageIndex.HasValue)
            {
                outState.PutInt(CurrentPageIndexKey, CurrentPageIndex.Value);
            }
        }

        protected virtual void AdditionalSetup(Bundle savedInstanceState)
        {
        }

        protected virtual void ApplyBindingSet()
        {
            var drawer = Drawer;
            if (drawer == null)
            {
                return;
            }

            this.CreateBinding(drawer.NavigationTitle).To(vm => vm.NavigationItemTitle).Apply();
        }

        /// <summary>
        /// Keeps the page the screen's image pager shows (the first pager of its rows), or, when no
        /// pager is on screen, the one the adapter last kept, so that the next adapter opens there.
        /// </summary>
        protected void SaveImagePagerIndex(BaseAdapter adapter)
        {
            var pager = View == null ? null : BaseAdapter.ImagesViewHolder.GetImagePager(View);

            CurrentPageIndex = pager != null ? pager.CurrentItem : adapter?.CachedPagerIndex;
        }
    }
}
