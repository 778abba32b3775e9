/*
 * Code-behind for a contact list page whose binding context doubles as its typed view model.
 * Tapping a row clears the selection and passes the chosen contact to the view model's selection
 * command.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactListingPage : ContentPage, IViewModelPage<ContactListingViewModel>
    {
        public ContactListingPage()
        {
            InitializeComponent();
        }

        public ContactListingViewModel ViewModel
        {
            // Returns null while no context is set.
            get => (ContactListingViewModel) BindingContext;
            set
            {
                // Skips reassigning the same instance, so no redundant property-changed
                // notification is raised.
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged();
            }
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below fires this handler again with null, and this guard ends
            // that second pass.
            if (e.SelectedItem == null)
                return;

            ListView listView = sender as ListView;
            FamilyServiceContactModel selected = listView.SelectedItem as FamilyServiceContactModel;
            // Clearing the selection lets the same row be tapped again.
            listView.SelectedItem = null;

            // The command may be null, so it runs only when it exists and accepts this contact.
            if (ViewModel.ContactSelectedCommand?.CanExecute(selected) == true)
                ViewModel.ContactSelectedCommand.Execute(selected);
        }
    }
}
