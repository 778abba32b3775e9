using System;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// One child's booking in one room on one day, with what the parent may do about it.
    /// </summary>
    public class RollBookingDto
    {
        public Guid RollBookingId { get; set; }

        public Guid ChildId { get; set; }

        public string FirstName { get; set; }

        public string RollName { get; set; }

        public DateTime Date { get; set; }

        public BookingStatus BookingStatus { get; set; }

        public AllowableAction Action { get; set; }
    }
}
