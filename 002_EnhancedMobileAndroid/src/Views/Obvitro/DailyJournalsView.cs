/*
 * Lists daily journal cells in the RecyclerView provided by BaseListFragment, and shows a no-items
 * layout in its place depending on HasItems. Text typed into the search box goes straight to the
 * view model.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Widget;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Localization;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.DailyJournalsView")]
    public class DailyJournalsView : BaseListFragment<DailyJournalsViewModel>
    {
        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            base.AdditionalSetup(savedInstanceState);

            var set = this.CreateBindingSet<DailyJournalsView, DailyJournalsViewModel>();

            set.Bind(RecyclerView).For(a => a.ItemsSource).To(vm => vm.DailyJournalCellViewModels);
            // Both visibility bindings read HasItems and differ only in the converter parameter:
            // true for the list and null for the no-items layout.
            set.Bind(RecyclerView).For(rv => rv.Visibility).To(vm => vm.HasItems).WithConversion(new BoolVisibilityConverter(), true);
            set.Bind(NoItemsTextView).To(vm => vm.NoItemsText);
            set.Bind(NoItemsLayout).For(tv => tv.Visibility).To(vm => vm.HasItems).WithConversion(new BoolVisibilityConverter(), null);
            set.Apply();
        }

        public override bool OnQueryTextChange(string newText)
        {
            // Each change of the query text sets SearchText, and returning true tells the search
            // view that the change was handled here.
            ViewModel.SearchText = newText;

            return true;
        }
    }
}
