/*
 * Carries a roll booking and its centre to a view model; both are settable and stay null until
 * assigned.
 */
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Shared.Parameters.Bookings
{
    public class MarkAbsentConfirmationParameters : IViewModelParameters
    {
        public RollBookingDto RollBookingDto { get; set; }

        public FamilyServiceModel Centre { get; set; }
    }
}
