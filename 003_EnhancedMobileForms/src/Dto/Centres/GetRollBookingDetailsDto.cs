using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// A family's bookings at one service between two dates. ParentActionButtonsEnabled tells
    /// whether the centre lets parents act on them from the app.
    /// </summary>
    public class GetRollBookingDetailsDto
    {
        public bool ParentActionButtonsEnabled { get; set; }

        public List<RollBookingDto> RollBookings { get; set; }
    }
}
