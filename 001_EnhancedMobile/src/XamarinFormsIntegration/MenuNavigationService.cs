/*
 * Menu navigation requests. Two of the methods publish messenger messages instead of navigating,
 * leaving navigation to whichever subscriber handles HandleShortcutItemMessage or
 * HandleNavigateToCasualBookingRollSelection. The drawer request navigates directly through the
 * MvvmCross navigation service, passing the name of the view model the drawer should show first.
 */
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.ViewModels.Shared;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Enhanced.Mobile.XamarinFormsIntegration
{
    public sealed class MenuNavigationService : IMenuNavigationService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IMvxNavigationService _navigationService;

        public MenuNavigationService(IMvxMessenger messenger, IMvxNavigationService navigationService)
        {
            _messenger = messenger;
            _navigationService = navigationService;
        }

        public void NavigateTo(string menuViewModelName)
        {
            // The service itself is passed as the message sender. Publishing returns without
            // waiting for any subscriber to navigate.
            _messenger.Publish(new HandleShortcutItemMessage(this, menuViewModelName));
        }

        public void NavigateToCasualBookingRollSelection(int providerId, int serviceId)
        {
            _messenger.Publish(new HandleNavigateToCasualBookingRollSelection(this, providerId, serviceId));
        }

        public async Task NavigateToDrawerView(string defaultViewModel)
        {
            var parameters = new DrawerViewModel.Parameters
            {
                DefaultViewModel = defaultViewModel,
            };

            // The returned task completes when the navigation service finishes navigating to the
            // drawer.
            await _navigationService.Navigate<DrawerViewModel, DrawerViewModel.Parameters>(parameters);
        }
    }
}
