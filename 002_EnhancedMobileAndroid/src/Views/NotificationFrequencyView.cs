/*
 * Shows notification-frequency choices as table sections in a dialog. The view model's
 * TableSectionViewModels pass through a converter into a BaseAdapter on a plain RecyclerView. The
 * view also watches CanSetNotificationFrequency through a weak subscription and enables or
 * disables the list and its attached rows to match. The subscription is released in OnDestroy.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Shared;
using MvvmCross.Binding.BindingContext;
using MvvmCross.WeakSubscription;

namespace Enhanced.Mobile.Android.Views
{
    [Activity(Theme = "@style/Enhanced.Theme.Dialog")]
    public class NotificationFrequencyView : BaseDialogView<NotificationFrequencyViewModel>
    {
        private BaseAdapter _adapter;
        private IDisposable _canSetNotificationFrequencySubscription;
        protected override int LayoutId => Resource.Layout.FrameLayoutFullScreen;

        private RecyclerView RecyclerView => FindViewById<RecyclerView>(Resource.Id.Page_RecyclerView);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var layoutManager = new LinearLayoutManager(this);
            RecyclerView.SetLayoutManager(layoutManager);

            _adapter = new BaseAdapter(BindingContext);

            var converter = new BaseAdapter.BaseAdapterConverter();

            var set = this.CreateBindingSet<NotificationFrequencyView, NotificationFrequencyViewModel>();
            {
                set.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter);
                set.Apply();
            }

            RecyclerView.SetAdapter(_adapter);

            // The handler is not run here. The enabled state is applied only after the property
            // first raises a change.
            _canSetNotificationFrequencySubscription = ViewModel.WeakSubscribe(() => ViewModel.CanSetNotificationFrequency, ViewModelOnCanSetNotificationFrequencyPropertyChanged);

            RightButton.Visibility = ViewStates.Gone;
        }

        private void ViewModelOnCanSetNotificationFrequencyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            RecyclerView.Enabled = ViewModel.CanSetNotificationFrequency;

            // Only rows attached at this moment (ChildCount) are updated. Rows the adapter creates
            // later keep whatever state they are given.
            for (var i = 0; i < RecyclerView.ChildCount; i++)
            {
                RecyclerView.GetChildAt(i).Enabled = ViewModel.CanSetNotificationFrequency;
            }
        }

        protected override void OnDestroy()
        {
            // Nulling the field after disposing means a repeated OnDestroy, or one after a failed
            // OnCreate, does nothing here.
            if (_canSetNotificationFrequencySubscription != null)
            {
                _canSetNotificationFrequencySubscription.Dispose();
                _canSetNotificationFrequencySubscription = null;
            }

            base.OnDestroy();
        }
    }
}
