/*
 * Code-behind for a compiled XAML list of payment methods. BindingContext holds the view model,
 * and a tapped item is deselected and then passed to EditPaymentMethodDetailsCommand.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    /// <summary>
    /// The family's saved payment methods, one per service; tapping one opens it for editing.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentDetailListingPage : ContentPage, IViewModelPage<PaymentDetailListingViewModel>
    {
        public PaymentDetailListingPage()
        {
            InitializeComponent();
        }

        public PaymentDetailListingViewModel ViewModel
        {
            // ViewModel is only a typed view of BindingContext, so assigning it swaps the data
            // behind all bindings at once. Setting the same instance again does nothing.
            get => (PaymentDetailListingViewModel)BindingContext;
            set
            {
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged();
            }
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            // Cleared so that the same method can be tapped again.
            ((ListView)sender).SelectedItem = null;

            // CanExecute is checked first. If the command refuses the item, the tap does nothing
            // beyond clearing the selection.
            if (ViewModel.EditPaymentMethodDetailsCommand.CanExecute(e.SelectedItem))
            {
                ViewModel.EditPaymentMethodDetailsCommand.Execute(e.SelectedItem);
            }
        }
    }
}
