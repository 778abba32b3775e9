/*
 * A single awaitable call that navigates to the calendar; callers await the returned Task.
 */
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    public interface ICalendarNavigationService
    {
        Task NavigateToCalendar();
    }
}
