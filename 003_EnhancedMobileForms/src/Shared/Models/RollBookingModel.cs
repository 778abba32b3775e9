/*
 * Wraps one RollBookingDto without changing it and passes its name, roll, date and action straight
 * through; only the status is derived. Any status other than Absent or Booked reads as Available.
 * The colours split only on Absent, so Booked and Available share the info colours.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    using System;
    using Dto;
    using Resources.Localisation;
    using Xamarin.Forms;

    /// <summary>
    /// A booking as a row of the bookings list: the status in words and in its colours.
    /// </summary>
    public class RollBookingModel
    {
        public RollBookingModel(RollBookingDto rollBooking)
        {
            RollBooking = rollBooking;
        }

        public RollBookingDto RollBooking { get; }

        public string FirstName => RollBooking.FirstName;

        public string RollName => RollBooking.RollName;

        public DateTime Date => RollBooking.Date;

        public AllowableAction Action => RollBooking.Action;

        public string BookingStatus
        {
            get
            {
                // Every status other than the two named ones falls to the default, so a new status
                // value would show as Available.
                switch (RollBooking.BookingStatus)
                {
                    case Dto.BookingStatus.Absent:
                        return AppResources.BookingStatus_Absent;
                    case Dto.BookingStatus.Booked:
                        return AppResources.BookingStatus_Booked;
                    default:
                        return AppResources.BookingStatus_Available;
                }
            }
        }

        /// <summary>
        /// The stripe beside the row, in the legend's colours.
        /// </summary>
        public Color StatusStylingColor => RollBooking.BookingStatus == Dto.BookingStatus.Absent
            ? GlobalResources.Current.Warning
            : GlobalResources.Current.Info;

        /// <summary>
        /// The text colour follows the same Absent test as the stripe, using the on-light variants
        /// of the colours.
        /// </summary>
        public Color StatusTextColor => RollBooking.BookingStatus == Dto.BookingStatus.Absent
            ? GlobalResources.Current.WarningOnLight
            : GlobalResources.Current.InfoOnLight;
    }
}
