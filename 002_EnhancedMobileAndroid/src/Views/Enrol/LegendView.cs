/*
 * Fragment that lists the legend view model's table sections in a vertical RecyclerView. Its setup
 * sets a linear layout manager, then binds a BaseAdapter's TypedItemsSource to
 * TableSectionViewModels through the adapter's converter, and then attaches the adapter.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Enrol
{
    [Register("enhanced.mobile.android.views.enrol.LegendView")]
    public class LegendView : BaseFragment<LegendViewModel>
    {
        private BaseAdapter _adapter;

        protected override int FragmentId => Resource.Layout.Page_Document;

        public override bool HasAccessToMenu => false;

        /// <summary>
        /// Resolved through View on each access, so it needs the fragment's view to exist.
        /// </summary>
        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.Page_RecyclerView);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);

            var converter = new BaseAdapter.BaseAdapterConverter();
            _adapter = new BaseAdapter(this);

            var byTableSectionBindingSet = this.CreateBindingSet<Enhanced.Mobile.Android.Views.Enrol.LegendView, LegendViewModel>();
            // Values pass through the converter on their way from TableSectionViewModels to
            // TypedItemsSource.
            byTableSectionBindingSet.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter, null);
            byTableSectionBindingSet.Apply();

            RecyclerView.SetAdapter(_adapter);
        }
    }
}
