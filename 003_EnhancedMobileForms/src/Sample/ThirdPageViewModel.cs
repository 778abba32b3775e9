/*
 * View model for the third sample page, offering a command that asks the menu navigation service
 * to go to the "Bookings" entry.
 */
using System.Windows.Input;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Sample
{
    public class ThirdPageViewModel : IViewModel
    {
        private readonly IMenuNavigationService _menuNavigationService;

        public ThirdPageViewModel(IMenuNavigationService menuNavigationService)
        {
            _menuNavigationService = menuNavigationService;
        }

        /// <summary>
        /// A new Command is created on each read of this property.
        /// </summary>
        public ICommand SessionsCommand => new Command(() => { _menuNavigationService.NavigateTo("Bookings"); });
    }
}
