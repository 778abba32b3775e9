/*
 * Code-behind for a compiled XAML page that lists centres. Its view model is kept in
 * BindingContext, and a tapped row is passed to the view model's CentreSelectedCommand and then
 * deselected.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Centres
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchCentresPage : ContentPage, IViewModelPage<SearchCentresViewModel>
    {
        public SearchCentresPage()
        {
            InitializeComponent();
        }

        public SearchCentresViewModel ViewModel
        {
            // ViewModel reads and writes BindingContext, so setting a different instance rebinds
            // every XAML binding. The equality guard skips the rebind and the change notice when
            // the same instance is set again.
            get => (SearchCentresViewModel)BindingContext;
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

        private void CentresList_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection raises this again with null, which is skipped.
            if (e.SelectedItem == null)
            {
                return;
            }

            // The item is read before the selection is cleared. Clearing it lets the same centre
            // be tapped again.
            var centre = e.SelectedItem;
            ((ListView)sender).SelectedItem = null;
            ViewModel.CentreSelectedCommand.Execute(centre);
        }
    }
}
