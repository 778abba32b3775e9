/*
 * Caches roll availabilities per child and roll, keyed by calendar date, together with fee type
 * utilisations that are shared across all keys, and publishes results through events. GetAsync
 * fetches a date range over HTTP only when some date in it is missing from the cache. It then
 * loads utilisations over OData for fee types not yet known, and raises RollAvailabilityChanged
 * with just the requested dates. SetAsync writes one date into the cache and raises the same
 * event. Refreshing and Refreshed bracket GetAsync work that reached the network; SetAsync raises
 * only Refreshed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure.OData;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.Specifications;
using JetBrains.Annotations;
using MvvmCross.Base;
using Newtonsoft.Json;
using NodaTime;
using Simple.OData.Client;

namespace Enhanced.Mobile.Providers
{
    [UsedImplicitly]
    internal sealed class RollAvailabilityCacheService : IRollAvailabilityCacheService
    {
        /// <summary>
        /// The outer key is a child and roll pair compared by value; the inner map holds one
        /// availability per calendar date. Entries stay until Clear removes the whole pair.
        /// </summary>
        private readonly IDictionary<ChildRollKey, IDictionary<LocalDate, RollAvailability>>
            _childRollRollAvailabilities =
                new Dictionary<ChildRollKey, IDictionary<LocalDate, RollAvailability>>();

        private readonly IEndpointService _endpointService;
        /// <summary>
        /// Maps fee type id to utilisation. It is filled lazily by UpdateFeeUtilisationsAsync,
        /// nothing in this class removes entries, and it is passed to each event args instance
        /// built here.
        /// </summary>
        private readonly IDictionary<int, decimal> _feeUtilisations = new Dictionary<int, decimal>();
        private readonly IHttpService _httpService;
        private readonly IUnitOfWork _unitOfWork;

        public RollAvailabilityCacheService(IEndpointService endpointService, IHttpService httpService,
            IUnitOfWork unitOfWork)
        {
            _endpointService = endpointService;
            _httpService = httpService;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Forgets every cached date for this child and roll, so the next GetAsync refetches them;
        /// fee utilisations are kept.
        /// </summary>
        public void Clear(int childId, int rollId)
        {
            var childRollKey = new ChildRollKey(childId, rollId);
            _childRollRollAvailabilities.Remove(childRollKey);
        }

        /// <summary>
        /// Loads any missing dates, fills in utilisations, then raises RollAvailabilityChanged
        /// once. On a pure cache hit the event is held back for a fixed pause. After a network load
        /// it fires as soon as the data is ready, and delayTask is awaited afterwards, before
        /// Refreshed is raised on dispose.
        /// </summary>
        public async Task GetAsync(Task delayTask, int childId, int rollId, DateTimeZone serviceDateTimeZone,
            LocalDate startDate, LocalDate endDate,
            CancellationToken cancellationToken)
        {
            // Raises Refreshing on the first network call and Refreshed on dispose only if that
            // call happened, including when an exception or cancellation leaves the block.
            using (var refreshEvents = new AsyncRefreshEvents(this))
            {
                var childRollKey = new ChildRollKey(childId, rollId);
                // Creates and stores an empty date map on first use, so the update below writes
                // straight into the cache.
                var cachedRollAvailabilities = GetCachedRollAvailabilities(childRollKey);

                await UpdateRollAvailabilitiesAsync(childId, rollId, startDate, endDate, cachedRollAvailabilities, refreshEvents, cancellationToken);

                // Filtering the cache rather than the fetch result includes dates cached earlier
                // and drops dates outside the range. Example: the cache holds the 1st to the 10th
                // and the request is the 3rd to the 5th, so three entries go out.
                var rollAvailabilities = cachedRollAvailabilities
                    .Where(kvp => kvp.Key >= startDate && kvp.Key <= endDate).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                // Runs after filtering, so only fee types that appear on the requested dates are
                // looked up.
                await UpdateFeeUtilisationsAsync(rollAvailabilities, refreshEvents, cancellationToken);

                var eventArgs = new RollAvailabilityChangedEventArgs(childId, rollId, serviceDateTimeZone, _feeUtilisations, rollAvailabilities);

                // GoneAsync is true only if a server request was made; a pure cache hit gets the
                // fixed pause instead.
                if (!refreshEvents.GoneAsync)
                {
                    await Task.Delay(751, cancellationToken); // avoid frantic UI
                }

                OnRollAvailabilityChanged(eventArgs);

                // After a network load the caller's delayTask is awaited here, so Refreshed from
                // dispose waits for it as well.
                if (refreshEvents.GoneAsync)
                {
                    await delayTask;
                }
            }
        }

        public event EventHandler Refreshed;

        public event EventHandler Refreshing;

        public event EventHandler<MvxValueEventArgs<RollAvailabilityChangedEventArgs>> RollAvailabilityChanged;

        /// <summary>
        /// Overwrites one date in the cache, looks up utilisations for that entry's fee types, and
        /// raises RollAvailabilityChanged containing only that date. No refresh scope is passed, so
        /// Refreshing is never raised here, but Refreshed always fires from finally, even on
        /// failure or cancellation.
        /// </summary>
        public async Task SetAsync(int childId, int rollId, DateTimeZone serviceDateTimeZone, LocalDate localDate,
            RollAvailability rollAvailability,
            CancellationToken cancellationToken)
        {
            try
            {
                var childRollKey = new ChildRollKey(childId, rollId);
                var cachedRollAvailabilities = GetCachedRollAvailabilities(childRollKey);

                // Replaces any earlier value for the date; the map is created first if this child
                // and roll had none.
                cachedRollAvailabilities[localDate] = rollAvailability;

                var rollAvailabilities = new Dictionary<LocalDate, RollAvailability>
                {
                    {localDate, rollAvailability}
                };

                await UpdateFeeUtilisationsAsync(rollAvailabilities, null, cancellationToken);

                var eventArgs = new RollAvailabilityChangedEventArgs(childId, rollId, serviceDateTimeZone, _feeUtilisations, rollAvailabilities);
                OnRollAvailabilityChanged(eventArgs);
            }
            finally
            {
                OnRefreshed();
            }
        }

        /// <summary>
        /// Walks from startDate to endDate and stops at the first date missing from the map. That
        /// date triggers one request for the whole range, every returned date is written into the
        /// map, and the loop breaks. Example: the 1st to the 7th requested with the 1st to the 4th
        /// cached fetches the 1st to the 7th once. If every date is cached, or startDate is after
        /// endDate, no request is made.
        /// </summary>
        private async Task UpdateRollAvailabilitiesAsync(int childId, int rollId, LocalDate startDate,
            LocalDate endDate, IDictionary<LocalDate, RollAvailability> rollAvailabilities,
            AsyncRefreshEvents asyncRefreshEvents,
            CancellationToken cancellationToken)
        {
            for (var localDate = startDate; localDate <= endDate; localDate = localDate.PlusDays(1))
            {
                if (rollAvailabilities.ContainsKey(localDate))
                    continue;

                // Raises Refreshing before the first network call; a null scope skips it.
                asyncRefreshEvents?.GoAsync();

                var uri = new Uri(_endpointService.WebUIUri, "api/RollAvailabilities/GetRollAvailabilities");
                // The full range is sent, not just the missing dates, formatted as
                // invariant-culture yyyy-MM-dd so the query does not depend on device locale.
                var data = new
                {
                    childId,
                    rollId,
                    startDate = startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    endDate = endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                };
                var response = await _httpService.GetAsync(uri.ToString(), data, true, cancellationToken);
                // The keys are timestamps with offsets; UpdateRollAvailability reduces each one to
                // its calendar date.
                var availabilities = JsonConvert.DeserializeObject<IDictionary<DateTimeOffset, RollAvailability>>(response);

                foreach (var keyValuePair in availabilities)
                {
                    UpdateRollAvailability(keyValuePair, rollAvailabilities);
                }

                // One request covers the whole range, so no further dates need checking.
                break;
            }
        }

        /// <summary>
        /// Takes the year, month and day as written in the offset value, with no UTC conversion.
        /// For example, midnight on the 5th at +10:00 stays the 5th, although it is the 4th in UTC.
        /// </summary>
        private static void UpdateRollAvailability(KeyValuePair<DateTimeOffset, RollAvailability> keyValuePair,
            IDictionary<LocalDate, RollAvailability> rollAvailabilities)
        {
            var day = keyValuePair.Key;
            var localDate = new LocalDate(day.Year, day.Month, day.Day);
            // The indexer overwrites, so a refetch replaces stale entries; when two keys share a
            // calendar date, the last one enumerated wins.
            rollAvailabilities[localDate] = keyValuePair.Value;
        }

        /// <summary>
        /// Returns the live map stored in the cache, creating and registering an empty one on a
        /// miss; callers change it in place.
        /// </summary>
        private IDictionary<LocalDate, RollAvailability> GetCachedRollAvailabilities(ChildRollKey childRollKey)
        {
            if (!_childRollRollAvailabilities.TryGetValue(childRollKey, out var cachedRollAvailabilities))
            {
                _childRollRollAvailabilities.Add(childRollKey,
                    cachedRollAvailabilities = new Dictionary<LocalDate, RollAvailability>());
            }

            return cachedRollAvailabilities;
        }

        /// <summary>
        /// Collects the regular and casual fee type ids used on the given dates, drops ids already
        /// cached, and queries OData only for the rest, storing each utilisation that comes back.
        /// Ids the server does not return stay absent and are queried again on later calls.
        /// </summary>
        private async Task UpdateFeeUtilisationsAsync(IDictionary<LocalDate, RollAvailability> rollAvailabilities,
            AsyncRefreshEvents asyncRefreshEvents, CancellationToken cancellationToken)
        {
            var feeTypeIds = new HashSet<int>();

            foreach (var childDateValue in rollAvailabilities.Values.SelectMany(ra => ra.ChildDateValues.Values))
            {
                if (childDateValue.FeeTypeId.HasValue)
                {
                    feeTypeIds.Add(childDateValue.FeeTypeId.Value);
                }

                if (childDateValue.CasualFeeTypeId.HasValue)
                {
                    feeTypeIds.Add(childDateValue.CasualFeeTypeId.Value);
                }
            }

            // Removes known ids, so repeat calls with the same fee types do no network work.
            feeTypeIds.ExceptWith(_feeUtilisations.Keys);

            if (feeTypeIds.Any())
            {
                // Counts as network work: a refresh scope raises Refreshing here if the
                // availability fetch did not already.
                asyncRefreshEvents?.GoAsync();

                var specification = new SelectedFeeTypeSpecification(feeTypeIds);
                var odataClient = await _unitOfWork.GetOdataClientAsync();
                // Requests only the id and utilisation of each matching fee type.
                var feeTypes = await odataClient.For<FeeType>()
                    .Filter(specification.Predicate)
                    .Select(ft => new {ft.FeeTypeId, ft.Utilisation})
                    .FindEntriesAsync(cancellationToken);

                foreach (var feeType in feeTypes)
                {
                    _feeUtilisations[feeType.FeeTypeId] = feeType.Utilisation;
                }
            }
        }

        private void OnRefreshed()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        private void OnRefreshing()
        {
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps the args in MvxValueEventArgs; handlers run synchronously on whichever thread
        /// reaches this call.
        /// </summary>
        private void OnRollAvailabilityChanged(RollAvailabilityChangedEventArgs eventArgs)
        {
            RollAvailabilityChanged?.Invoke(this, new MvxValueEventArgs<RollAvailabilityChangedEventArgs>(eventArgs));
        }

        /// <summary>
        /// Value key for the outer cache: two instances with the same child and roll ids are equal
        /// and hash alike, so each call can build a fresh instance and still hit the cache.
        /// </summary>
        private sealed class ChildRollKey
        {
            public ChildRollKey(int childId, int rollId)
            {
                ChildId = childId;
                RollId = rollId;
            }

            public int ChildId { get; }

            public int RollId { get; }

            private bool Equals(ChildRollKey other)
            {
                return ChildId == other.ChildId && RollId == other.RollId;
            }

            public override bool Equals(object obj)
            {
                if (obj is null)
                    return false;
                if (ReferenceEquals(this, obj))
                    return true;
                return obj is ChildRollKey && Equals((ChildRollKey)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Multiplying by 397 before XOR keeps swapped pairs apart: child 2 with roll 5
                    // gives 794 ^ 5 = 799, while child 5 with roll 2 gives 1985 ^ 2 = 1987.
                    // Unchecked makes large ids wrap instead of throwing.
                    return (ChildId * 397) ^ RollId;
                }
            }
        }

        /// <summary>
        /// Per-call scope that turns the first GoAsync into a Refreshing event and dispose into a
        /// matching Refreshed. Listeners see one pair for each GetAsync that touched the network
        /// and none for pure cache hits.
        /// </summary>
        private class AsyncRefreshEvents : IDisposable
        {
            private readonly RollAvailabilityCacheService _rollAvailabilityCacheService;

            public bool GoneAsync { get; private set; }

            public AsyncRefreshEvents(RollAvailabilityCacheService rollAvailabilityCacheService)
            {
                _rollAvailabilityCacheService = rollAvailabilityCacheService;
            }

            /// <summary>
            /// Later calls return early, so the availability fetch and the utilisation fetch
            /// together raise Refreshing only once.
            /// </summary>
            public void GoAsync()
            {
                if (GoneAsync)
                {
                    return;
                }

                GoneAsync = true;
                _rollAvailabilityCacheService.OnRefreshing();
            }

            /// <summary>
            /// Inside a using block this runs on success, failure and cancellation alike, which
            /// keeps Refreshing and Refreshed paired.
            /// </summary>
            public void Dispose()
            {
                if (GoneAsync)
                {
                    _rollAvailabilityCacheService.OnRefreshed();
                }
            }
        }
    }
}
