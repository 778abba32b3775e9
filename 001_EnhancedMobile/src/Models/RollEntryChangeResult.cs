/*
 * Mutable outcome of a roll entry change: roll, child and offset date, a Result flag and a
 * RollAvailability.
 */
using NodaTime;

namespace Enhanced.Mobile.Models
{
    public class RollEntryChangeResult
    {
        public int RollId { get; set; }

        public int ChildId { get; set; }

        public OffsetDateTime Date { get; set; }

        public bool Result { get; set; }

        public RollAvailability RollAvailability { get; set; }
    }

}
