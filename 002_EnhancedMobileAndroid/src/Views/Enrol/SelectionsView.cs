/*
 * Fragment that lists SelectionViewModel's table sections in a vertical RecyclerView.
 * AdditionalSetup sets a linear layout manager, then binds a BaseAdapter's TypedItemsSource to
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
    [Register("enhanced.mobile.android.views.enrol.SelectionsView")]
    public class SelectionsView : BaseFragment<SelectionViewModel>
    {
        private BaseAdapter _adapter;

        protected override int FragmentId => Resource.Layout.Page_Document;

        public override bool HasAccessToMenu => false;

        /// <summary>
        /// Found through View on each access, so it is valid only after the view has been created.
        /// </summary>
        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.Page_RecyclerView);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);

            var converter = new BaseAdapter.BaseAdapterConverter();
            _adapter = new BaseAdapter(this);

            var byTableSectionBindingSet = this.CreateBindingSet<SelectionsView, SelectionViewModel>();
            // The converter sits between TableSectionViewModels and the adapter's
            // TypedItemsSource.
            byTableSectionBindingSet.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter, null);
            byTableSectionBindingSet.Apply();

            RecyclerView.SetAdapter(_adapter);
        }
    }
}
