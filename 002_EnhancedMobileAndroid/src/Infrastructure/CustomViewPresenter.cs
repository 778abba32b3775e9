using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Support.V4.App;
using Enhanced.Mobile.Android.Views;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Android.Views.Obvitro;
using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.PresentationHints;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Xamarin.Forms.Platform.Android;

namespace Enhanced.Mobile.Android.Infrastructure
{
    /// <summary>
    /// The app's presenter. A view model with a screen fragment is shown in the drawer's fragment
    /// container: a root view model ([RootViewModel]) first clears what was pushed, and a screen goes
    /// on the back stack when the request says so ("AddToBackStack") or else when the fragment does,
    /// as long as there is a screen under it to go back to. Activities are started as the base
    /// presenter starts them. It also opens the drawer's menu, selects the journal tabs (and opens
    /// the journal or observation a hint names) and colours the top bar for a modal screen.
    /// </summary>
    public class CustomViewPresenter : MvxAndroidViewPresenter
    {
        private readonly IFragmentTypeLookup _fragmentTypeLookup;

        public CustomViewPresenter(IFragmentTypeLookup fragmentTypeLookup)
        {
            _fragmentTypeLookup = fragmentTypeLookup;

            AddPresentationHintHandler<ShowDrawerPresentationHint>(ShowDrawer);
            AddPresentationHintHandler<ShowObvitroTabPresentationHint>(ShowObvitroTab);
            AddPresentationHintHandler<ChangeModalPresentationPresentationHint>(ChangeModalPresentation);
        }

        /// <summary>
        /// The newest drawer activity that is alive, or null.
        /// </summary>
        private static DrawerView Drawer => MvxAndroidCurrentTopActivity.Instance.Alive.OfType<DrawerView>().LastOrDefault();

        public override Type GetViewType(Type viewModelType)
        {
            return _fragmentTypeLookup.TryGetFragmentType(viewModelType, out var fragmentType)
                ? fragmentType
                : base.GetViewType(viewModelType);
        }

        protected override Task<bool> ShowFragment(Type fragmentType, MvxViewModelRequest request)
        {
            var drawer = Drawer;
            if (drawer == null)
            {
                return base.ShowFragment(fragmentType, request);
            }

            if (!drawer.TryGetRegisteredFragment(request.ViewModelType, out var registeredType, out var tag))
            {
                registeredType = fragmentType;
                tag = fragmentType.Name;
            }

            var fragment = (Fragment)Activator.CreateInstance(registeredType);
            ((IMvxAndroidView)fragment).ViewModel = MvxViewModelRequests.Load(request);

            var fragmentManager = drawer.SupportFragmentManager;
            var isRoot = request.ViewModelType.GetCustomAttribute<RootViewModelAttribute>() != null;
            // A pushed screen always has one under it (the drawer's first screen is a root one); a
            // root screen only when one is left after the clear.
            var hasScreen = true;
            if (isRoot)
            {
                // Runs what is still pending first, then pops every pushed screen.
                while (fragmentManager.PopBackStackImmediate())
                {
                }

                hasScreen = fragmentManager.FindFragmentById(Resource.Id.MainFragmentContainer) != null;
            }

            var addToBackStack = request.PresentationValues.TryGetValue(AddToBackStackKey, out var value) && bool.TryParse(value, out var add)
                ? add
                : (fragment as IBaseFragment)?.AddToBackStack ?? true;

            var transaction = fragmentManager.BeginTransaction().Replace(Resource.Id.MainFragmentContainer, fragment, tag);
            if (addToBackStack && hasScreen)
            {
                transaction.AddToBackStack(tag);
            }

            transaction.Commit();
            drawer.CloseDrawer();

            return Task.FromResult(true);
        }

        /// <summary>
        /// Closes the view of that view model. A view model that no view shows names its kind instead
        /// (PopModalAsync passes a new FormsTemplateModalViewModel): the newest activity showing a view
        /// model of that type closes.
        /// </summary>
        public override async Task<bool> Close(IMvxViewModel viewModel)
        {
            if (await base.Close(viewModel))
            {
                return true;
            }

            var activity = MvxAndroidCurrentTopActivity.Instance.Alive
                .Reverse()
                .FirstOrDefault(a => a is IMvxAndroidView view && view.ViewModel?.GetType() == viewModel.GetType());
            if (activity == null)
            {
                return false;
            }

            activity.Finish();
            return true;
        }

        private static Task<bool> ShowDrawer(ShowDrawerPresentationHint hint)
        {
            var resideMenu = Drawer?.ResideMenu;
            if (resideMenu == null)
            {
                return Task.FromResult(false);
            }

            resideMenu.OpenMenu(Controls.ResideMenu.ResideMenu.Direction.Right);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Selects the tab named after the hint's tab on the journal tab bar (just shown, so its
        /// pending transaction runs first); with an entity id it also opens that journal or
        /// observation.
        /// </summary>
        private static Task<bool> ShowObvitroTab(ShowObvitroTabPresentationHint hint)
        {
            var fragmentManager = Drawer?.SupportFragmentManager;
            fragmentManager?.ExecutePendingTransactions();

            var tabBar = fragmentManager?.Fragments.OfType<ObvitroTabBarView>().LastOrDefault();
            if (tabBar == null || !tabBar.SelectTab(hint.ShowTab.ToString()))
            {
                return Task.FromResult(false);
            }

            if (hint.EntityId.HasValue)
            {
                switch (hint.ShowTab)
                {
                    case ShowObvitroTabPresentationHint.ObvitroTab.DailyJournals:
                        tabBar.ViewModel.DailyJournalsViewModel.ShowCommand.Execute(hint.EntityId.Value);
                        break;
                    case ShowObvitroTabPresentationHint.ObvitroTab.Observations:
                        tabBar.ViewModel.ObservationsViewModel.ShowCommand.Execute(hint.EntityId.Value);
                        break;
                }
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The modal screen's colour goes on the top bar once the screen has come up (its own resume
        /// sets the screen tint first).
        /// </summary>
        private static Task<bool> ChangeModalPresentation(ChangeModalPresentationPresentationHint hint)
        {
            var drawer = Drawer;
            if (drawer == null)
            {
                return Task.FromResult(false);
            }

            var topBar = drawer.TopBar;
            topBar.Post(() => topBar.SetBackgroundColor(hint.BackgroundColor.ToAndroid()));
            return Task.FromResult(true);
        }
    }
}
