/*
 * Code-behind for a booking page whose binding context is exposed as a typed view model; when a
 * list row is picked, the page clears the selection and hands the chosen item to the view model's
 * calendar navigation command.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Bookings;
using Enhanced.Mobile.Forms.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Bookings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CentreListingPage : ContentPage,IViewModelPage<CentreListingViewModel>
    {
        public CentreListingPage()
        {
            InitializeComponent();
        }

        public CentreListingViewModel ViewModel {
            get { return (CentreListingViewModel)BindingContext; }
            set {
                // Assigning the same instance returns early, so no rebinding or change
                // notification happens.
                if (Equals(ViewModel, value))
                    return;
                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item; this return
            // stops that second call.
            if (e.SelectedItem == null)
                return;
            var listView = sender as ListView;
            var model = listView.SelectedItem as FamilyServiceModel;
            // Clearing the selection lets the same row be picked again later.
            listView.SelectedItem = null;
            ViewModel.NavigateToCalendarCommand.Execute(model);   
        }
    }
}
