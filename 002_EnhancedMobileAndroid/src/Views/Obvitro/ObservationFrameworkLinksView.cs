/*
 * Shows an observation's framework links as a vertical list of table sections. The view model's
 * section view models are converted into the adapter's typed item source, and the adapter is
 * attached after the binding is applied. It reuses the observation fragment layout for its list.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ObservationFrameworkLinksView")]
    public class ObservationFrameworkLinksView : BaseFragment<ObservationFrameworkLinksViewModel>
    {
        private BaseAdapter _adapter;
        /// <summary>
        /// Same layout as ObservationView, which supplies the fragment_recyclerview this view looks
        /// up.
        /// </summary>
        protected override int FragmentId => Resource.Layout.obvitro_observation_view_fragment;
        public override bool HasAccessToMenu => false;
        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.fragment_recyclerview);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);

            _adapter = new BaseAdapter(this);

            // Turns the section view models into the typed items the adapter expects.
            var tableSectionViewModelsConverter = new BaseAdapter.BaseAdapterConverter();
            var set = this.CreateBindingSet<ObservationFrameworkLinksView, ObservationFrameworkLinksViewModel>();
            set.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(tableSectionViewModelsConverter);
            set.Apply();

            // The adapter is attached only after the binding set is applied, so it already holds
            // the bound items.
            RecyclerView.SetAdapter(_adapter);
        }
    }
}
