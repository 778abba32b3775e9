/*
 * Declares the availability cache keyed by child and roll: GetAsync loads a date range, SetAsync
 * records one date, Clear drops one child-roll pair, and three events report refreshes and
 * changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Models;
using MvvmCross.Base;
using NodaTime;

namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// Day availability of one child on one roll, fetched once and then served from memory.
    /// </summary>
    public interface IRollAvailabilityCacheService
    {
        void Clear(int childId, int rollId);

        /// <summary>
        /// Dates are zone-less LocalDate values; serviceDateTimeZone supplies the service's zone
        /// for them.
        /// </summary>
        Task GetAsync(Task delayTask, int childId, int rollId, DateTimeZone serviceDateTimeZone,
            LocalDate startDate, LocalDate endDate,
            CancellationToken cancellationToken);

        Task SetAsync(int childId, int rollId, DateTimeZone serviceDateTimeZone, LocalDate localDate,
            RollAvailability rollAvailability,
            CancellationToken cancellationToken);

        event EventHandler Refreshed;

        event EventHandler Refreshing;

        /// <summary>
        /// The change arrives wrapped in MvvmCross's MvxValueEventArgs, so handlers read it from
        /// Value.
        /// </summary>
        event EventHandler<MvxValueEventArgs<RollAvailabilityChangedEventArgs>> RollAvailabilityChanged;
    }
}
