/*
 * Menu navigation by view model name, to a casual booking roll selection for one provider and
 * service, or to the drawer view; only the drawer call returns a Task.
 */
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Services
{
    public interface IMenuNavigationService
    {
        void NavigateTo(string menuViewModelName);

        void NavigateToCasualBookingRollSelection(int providerId, int serviceId);

        Task NavigateToDrawerView(string defaultViewModel);
    }
}
