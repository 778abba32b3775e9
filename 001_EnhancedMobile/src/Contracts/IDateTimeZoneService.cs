using NodaTime;

namespace Enhanced.Mobile.Contracts
{
    public interface IDateTimeZoneService
    {
        /// <summary>
        /// The time zone of a service, guessed from the state in its address (e.g. "VIC"); the
        /// state may be null.
        /// </summary>
        DateTimeZone GuessServiceDateTimeZone(string state);
    }
}
