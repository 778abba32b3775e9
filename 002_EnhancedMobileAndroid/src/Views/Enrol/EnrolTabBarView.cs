/*
 * Builds the enrolment screen as a tab bar with three tabs: calendar, legend and selections. Each
 * tab pairs a child view with the matching child view model that the tab bar's view model exposes,
 * and the tabs are added in the order they appear.
 */
using Android.OS;
using Android.Runtime;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Resources.Enrol;
using Enhanced.Mobile.ViewModels.Enrol;

namespace Enhanced.Mobile.Android.Views.Enrol
{
    [Register("enhanced.mobile.android.views.enrol.EnrolTabBarView")]
    public class EnrolTabBarView : BaseTabFragment<EnrolTabBarViewModel>
    {
        public override bool HasAccessToMenu => false;

        /// <summary>
        /// All three tabs get the same args bundle. The first string is the tab's tag, and it
        /// differs from the localized title shown to the user.
        /// </summary>
        protected override void AddTabs(Bundle args)
        {
            AddTab<CalendarView>("calendar", EnrolTabResources.Calendar, FontAwesome.Calendar, args, ViewModel.CalendarViewModel);
            AddTab<LegendView>("legend", EnrolTabResources.Legend, FontAwesome.ListOrderedList, args, ViewModel.LegendViewModel);
            AddTab<SelectionsView>("selections",EnrolTabResources.Selection,FontAwesome.Sliders,args,ViewModel.SelectionViewModel);
        }
    }
}
