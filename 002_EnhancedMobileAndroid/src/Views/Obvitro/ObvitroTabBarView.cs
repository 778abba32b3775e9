/*
 * Builds the Obvitro tab bar with four tabs. Each tab pairs a fragment type with a tag, a
 * localised title, a FontAwesome icon and the matching child view model taken from
 * ObvitroTabBarViewModel.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.Resources.Obvitro;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Platforms.Android.Views;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ObvitroTabBarView")]
    public class ObvitroTabBarView : BaseTabFragment<ObvitroTabBarViewModel>
    {
        public override bool HasAccessToMenu => true;

        /// <summary>
        /// All four calls pass the same args bundle, together with the child view model instance
        /// held by the tab bar view model for that tab.
        /// </summary>
        protected override void AddTabs(Bundle args)
        {
            // Tab tags come from the ObvitroTab enum names, so a presentation hint can select a tab
            // by that name; the filters tab uses a literal tag instead.
            AddTab<DailyJournalsView>(ShowObvitroTabPresentationHint.ObvitroTab.DailyJournals.ToString(), ObvitroTabBarViewModelResources.DailyJournals, FontAwesome.Book, args, ViewModel.DailyJournalsViewModel);
            AddTab<ObservationsView>(ShowObvitroTabPresentationHint.ObvitroTab.Observations.ToString(), ObvitroTabBarViewModelResources.Observations, FontAwesome.Eye, args, ViewModel.ObservationsViewModel);
            AddTab<ImagesCollectionView>(ShowObvitroTabPresentationHint.ObvitroTab.Images.ToString(), ObvitroTabBarViewModelResources.Images, FontAwesome.Picture, args, ViewModel.ImagesCollectionViewModel);

            AddTab<FiltersView>("Filters", ObvitroTabBarViewModelResources.Filters, FontAwesome.Filter, args, ViewModel.FiltersViewModel);
        }
    }
}
