/*
 * Builds the observation screen as a tab bar with two tabs. The first shows the observation
 * itself. The second, titled as framework links, shows the children view bound to the view model's
 * ObservationChildrenViewModel.
 */
using Android.OS;
using Android.Runtime;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Resources.Obvitro;
using Enhanced.Mobile.ViewModels.Obvitro;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ObservationTabBarView")]
    public class ObservationTabBarView : BaseTabFragment<ObservationTabBarViewModel>
    {
        public override bool HasAccessToMenu => false;

        protected override void AddTabs(Bundle args)
        {
            // The first string is the tab tag. It is passed along with the localized title, icon,
            // shared args and the child view model.
            AddTab<ObservationView>("Observation", ObvitroTabBarViewModelResources.Observation, FontAwesome.Eye, args, ViewModel.ObservationViewModel);
            AddTab<ObservationChildrenView>("FrameworkLinks", ObvitroTabBarViewModelResources.FrameworkLinks, FontAwesome.Link, args, ViewModel.ObservationChildrenViewModel);
        }
    }
}
