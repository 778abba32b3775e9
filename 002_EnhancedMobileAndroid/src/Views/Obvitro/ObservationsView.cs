/*
 * Shows a searchable list of observations with an empty-state message. The base list fragment
 * provides the list and empty-state views. This class binds the items, the message and visibility,
 * and passes the search text into the view model.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ObservationsView")]
    public class ObservationsView : BaseListFragment<ObservationsViewModel>
    {
        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            // Called first so the list is set up by the base class before these bindings target
            // it.
            base.AdditionalSetup(savedInstanceState);

            var set = this.CreateBindingSet<ObservationsView, ObservationsViewModel>();
            set.Bind(RecyclerView).For(a => a.ItemsSource).To(vm => vm.ObservationCellViewModels);
            // The list and the empty-state layout both follow HasItems. Only this binding passes
            // true as the converter parameter, so the two are converted differently.
            set.Bind(RecyclerView).For(rv => rv.Visibility).To(vm => vm.HasItems).WithConversion(new BoolVisibilityConverter(), true);
            set.Bind(NoItemsTextView).To(vm => vm.NoItemsText);
            set.Bind(NoItemsLayout).For(tv => tv.Visibility).To(vm => vm.HasItems).WithConversion(new BoolVisibilityConverter());
            set.Apply();
        }

        public override bool OnQueryTextChange(string newText)
        {
            // Every keystroke updates SearchText at once. Returning true marks the change as
            // handled.
            ViewModel.SearchText = newText;
            return true;
        }
    }
}
