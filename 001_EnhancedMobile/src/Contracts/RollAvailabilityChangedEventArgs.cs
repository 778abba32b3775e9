using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Enhanced.Mobile.Models;
using NodaTime;

namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// New availability for some days of one child on one roll. The dictionaries are copies, so
    /// later changes to the cache do not reach a handler that keeps them.
    /// </summary>
    public sealed class RollAvailabilityChangedEventArgs : EventArgs
    {
        public RollAvailabilityChangedEventArgs(int childId, int rollId, DateTimeZone serviceDateTimeZone,
            IDictionary<int, decimal> feeUtilisations, IDictionary<LocalDate, RollAvailability> rollAvailabilities)
        {
            ChildId = childId;
            RollId = rollId;
            // The service's current time, taken when the availability arrives.
            ServiceZonedDateTime = SystemClock.Instance.GetCurrentInstant().InZone(serviceDateTimeZone);
            FeeUtilisations = new ReadOnlyDictionary<int, decimal>(new Dictionary<int, decimal>(feeUtilisations));
            RollAvailabilities = new ReadOnlyDictionary<LocalDate, RollAvailability>(new Dictionary<LocalDate, RollAvailability>(rollAvailabilities));
        }

        public int ChildId { get; }

        public int RollId { get; }

        public ZonedDateTime ServiceZonedDateTime { get; }

        public IReadOnlyDictionary<int, decimal> FeeUtilisations { get; }

        public IReadOnlyDictionary<LocalDate, RollAvailability> RollAvailabilities { get; }
    }
}
