/*
 * Shows the view model's MarkdownAcknowledgements as a vertical list in a dialog-themed activity,
 * binding the items straight to a recycler view that draws each one with the
 * AcknowledgementsRowView layout.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Shared;

namespace Enhanced.Mobile.Android.Views
{
    [Activity(Theme = "@style/Enhanced.Theme.Dialog")]
    public class AcknowledgementsView : BaseDialogView<AcknowledgementsViewModel>
    {
        protected override int LayoutId => Resource.Layout.Recyclerview;

        private MvxRecyclerView RecyclerView => FindViewById<MvxRecyclerView>(Resource.Id.recyclerview);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var layoutManager = new LinearLayoutManager(this);
            RecyclerView.SetLayoutManager(layoutManager);

            // The row template and layout manager are set before the ItemsSource binding is
            // applied, so rows have a layout when items first arrive.
            RecyclerView.ItemTemplateId = Resource.Layout.AcknowledgementsRowView;

            this.CreateBinding(RecyclerView).For(a => a.ItemsSource).To<AcknowledgementsViewModel>(vm => vm.MarkdownAcknowledgements).Apply();

            RightButton.Visibility = ViewStates.Gone;
        }
    }
}
