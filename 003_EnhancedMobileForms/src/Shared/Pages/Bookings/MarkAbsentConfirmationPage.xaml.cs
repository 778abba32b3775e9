/*
 * Shows a compiled XAML confirmation page whose view model lives in its BindingContext, and closes
 * its info popup through that view model.
 */
using Autofac;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Bookings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Bookings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarkAbsentConfirmationPage : IViewModelPage<MarkAbsentConfirmationViewModel>
    {
        public MarkAbsentConfirmationPage()
        {
            InitializeComponent();
        }
        public MarkAbsentConfirmationViewModel ViewModel
        {
            get { return (MarkAbsentConfirmationViewModel)BindingContext; }
            set
            {
                // Returning early when the same instance is assigned again avoids resetting the
                // bindings and raising a change notification.
                if (Equals(ViewModel, value))
                {
                    return;
                }
                BindingContext = value;
                // This is raised after BindingContext changes so that listeners read the new view
                // model.
                OnPropertyChanged(nameof(ViewModel));
            }
        }
        private void CloseInfoModal(object sender, System.EventArgs e)
        {
            // The handler relies on a view model already being assigned.
            ViewModel.PopupIsOpen = false;
        }
    }
}
