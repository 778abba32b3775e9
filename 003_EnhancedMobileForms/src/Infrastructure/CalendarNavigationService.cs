/*
 * Picks which screen opens as the calendar, based on how many of the user's family services the
 * enrol check accepts, then hands off to menu or root navigation. GetSessionsPage counts accepted
 * and rejected services and maps the counts to a private Page value. NavigateToCalendar switches
 * on that value and calls the matching navigation service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Services;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    public class CalendarNavigationService : ICalendarNavigationService
    {
        private readonly IEnrolContentAvailableService _enrolContentAvailableService;
        private readonly IUserService _userService;
        private readonly IMenuNavigationService _menuNavigationService;
        private readonly INavigationService _navigationService;

        public CalendarNavigationService(IEnrolContentAvailableService enrolContentAvailableService, IUserService userService, IMenuNavigationService menuNavigationService, INavigationService navigationService)
        {
            _enrolContentAvailableService = enrolContentAvailableService;
            _userService = userService;
            _menuNavigationService = menuNavigationService;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Chooses the target page first, then awaits root navigation for Bookings and
        /// CentreListing; the Sessions route goes through the menu service by its key.
        /// </summary>
        public async Task NavigateToCalendar()
        {
            switch (GetSessionsPage())
            {
                case Page.Sessions:
                    _menuNavigationService.NavigateTo("CasualBookings");
                    break;
                case Page.Bookings:
                    // Bookings is chosen only when FamilyServices gave exactly one service, so
                    // First() picks that single family service as the parameter.
                    await _navigationService.SetRootAsync<Shared.ViewModel.Bookings.BookingsViewModel, Shared.Parameters.SelectedFamilyServiceParameter>(new Shared.Parameters.SelectedFamilyServiceParameter(_userService.FamilyServices.First()));
                    break;
                case Page.CentreListing:
                    await _navigationService.SetRootAsync<Shared.ViewModel.Bookings.CentreListingViewModel>();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Empty service list or every service accepted by IsServiceEnrol gives Sessions; exactly
        /// one service that is not accepted gives Bookings; anything else gives CentreListing.
        /// </summary>
        private Page GetSessionsPage()
        {
            var services = _userService.FamilyServices.Select(fs => fs.Service).ToList();

            if (!services.Any())
            {
                return Page.Sessions;
            }

            var count = 0;
            var enrolCount = 0;

            foreach (var service in services)
            {
                // Here count tallies accepted services and enrolCount tallies the rest, so the two
                // always add up to services.Count.
                if (_enrolContentAvailableService.IsServiceEnrol(service.ProviderId, service.ServiceQikKidsId))
                {
                    count++;
                }
                else
                {
                    enrolCount++;
                }
            }

            if (enrolCount == 0 && count > 0)
            {
                return Page.Sessions;
            }

            // Example: one service, rejected, gives count 0 and enrolCount 1, so Bookings; two
            // rejected services give enrolCount 2 and fall through.
            if (count == 0 && enrolCount == 1)
            {
                return Page.Bookings;
            }

            // Reached for mixed results, such as count 1 and enrolCount 1, and for two or more
            // rejected services.
            return Page.CentreListing;
        }

        private enum Page
        {
            Sessions,
            Bookings,
            CentreListing
        }
    }
}
