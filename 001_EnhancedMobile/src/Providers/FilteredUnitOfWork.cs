/*
 * Keeps three read-only observable lists of daily journals, observations and images, filtered to
 * the children and time period chosen in stored preferences, and reloads them from an OData
 * service. A refresh reads the selected child ids and the period cutoff, queries journals and
 * observations for those children dated on or after the cutoff, collects their images, and merges
 * each sorted result into the bound lists item by item. Refreshes may overlap: a shared counter
 * raises Refreshing only for the first and Refreshed only when the last one ends. Each refresh
 * first waits for the previous fetch task, which is kept in shared fields. Signing out clears the
 * lists, and a refresh of the children source starts a refresh with no caller waiting on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.Models;
using MoreLinq;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Simple.OData.Client;
using Roll = Enhanced.Mobile.Forms.Dto.Roll;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The three private lists are the only state that callers see. They are rebuilt by the private
    /// RefreshAsync overload and cleared by Reset.
    /// </summary>
    internal sealed class FilteredUnitOfWork : IFilteredUnitOfWork
    {
        /// <summary>
        /// Per-child preference key. For child id 12 it becomes "FilteredUnitOfWork(12).Filtered".
        /// </summary>
        private const string FilteredKeyFormat = "FilteredUnitOfWork({0}).Filtered";

        private readonly IAuthenticationService _authenticationService;
        private readonly IExceptionService _exceptionService;
        private readonly IObvitroContentAvailableService _obvitroContentAvailableService;
        private readonly IPreferenceService _preferenceService;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMvxLog _log;
        private readonly IFeatureService _featureService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Backing lists that stay sorted newest first, by date and then id. MergeCollection
        /// depends on that order.
        /// </summary>
        private readonly ObservableCollection<Image> _filteredImages = new ObservableCollection<Image>();

        private readonly ObservableCollection<DailyJournal> _filteredDailyJournals =
            new ObservableCollection<DailyJournal>();

        private readonly ObservableCollection<Observation> _filteredObservations =
            new ObservableCollection<Observation>();

        public FilteredUnitOfWork(
            IAuthenticationService authenticationService,
            IExceptionService exceptionService,
            IObvitroContentAvailableService obvitroContentAvailableService,
            IPreferenceService preferenceService,
            IUnitOfWork unitOfWork,
            IMvxLog log,
            IFeatureService featureService,
            IMvxMessenger messenger)
        {
            _authenticationService = authenticationService;
            _exceptionService = exceptionService;
            _obvitroContentAvailableService = obvitroContentAvailableService;
            _preferenceService = preferenceService;
            _unitOfWork = unitOfWork;
            _log = log;
            _featureService = featureService;
            _messenger = messenger;

            // Handlers are anonymous delegates, so there is no unsubscribing. The lists are
            // emptied as soon as the user signs out.
            _authenticationService.SignedOut += delegate { Reset(); };

            // Refresh is async void, so this handler returns at once and the fetch carries on in
            // the background.
            _obvitroContentAvailableService.Refreshed += delegate { Refresh(); };

            // Read-only wrappers are live views over the private lists, so bound UI sees every
            // insert and removal but cannot change the lists itself.
            FilteredDailyJournals = new ReadOnlyObservableCollection<DailyJournal>(_filteredDailyJournals);
            FilteredObservations = new ReadOnlyObservableCollection<Observation>(_filteredObservations);
            FilteredImages = new ReadOnlyObservableCollection<Image>(_filteredImages);
        }

        /// <summary>
        /// I claim no know knowledge of async void anti-pattern workarounds
        /// https://www.reddit.com/r/csharp/comments/6ubql7/is_asyncvoid_bad_even_when_the_method_contains/
        /// https://www.reddit.com/r/csharp/comments/5so7k5/async_refactoring_from_hell/ddiqhdi/
        /// </summary>
        // ReSharper disable once AsyncVoidMethod
        private async void Refresh()
        {
            // No caller awaits an async void method, so any exception is caught here and passed to
            // the exception service rather than escaping to the synchronization context.
            // RefreshAsync is handed over as a delegate that takes a token.
            try
            {
                await _authenticationService.ExecuteWithCancellationTokenAsync(RefreshAsync);
            }
            catch (Exception exception)
            {
                await _exceptionService.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// Public entry point used by the setters and by Refresh. Preferences are read before any
        /// waiting, so a refresh started after a preference change uses the new values.
        /// </summary>
        public async Task RefreshAsync(CancellationToken cancellationToken)
        {
            _log.Debug("RefreshAsync");
            // A child with no stored preference counts as selected, because GetChildFiltered
            // defaults to true.
            var filtered = _obvitroContentAvailableService.Children.Where(c => GetChildFiltered(c.ChildId));
            var childIds = new HashSet<int>(filtered.Select(c => c.ChildId));
            var filterPeriod = GetPeriodFiltered();
            // The All period gives no cutoff, so MinValue makes the date filter match every
            // record.
            DateTimeOffset filteredFromDate = GetDateFilteredFrom(filterPeriod) ?? DateTimeOffset.MinValue;

            // Must pair with the OnRefreshed call in finally, or the counter never returns to zero
            // and Refreshed is never raised again.
            OnRefreshing();
            try
            {
                //calling this first to wait for any currently running refresh task to complete. Its
                //failure is reported to the call that started it, so this call still refreshes.
                try
                {
                    await AwaitRefreshTaskAsync();
                }
                catch (Exception)
                {
                }

                // Stored so that AwaitRefreshTaskAsync can tell a cancellation raised by this
                // token from any other failure.
                _refreshCancellationToken = cancellationToken;

                // Started but not awaited here. It is stored first so that a refresh starting
                // meanwhile can wait for it.
                _refreshTask = RefreshAsync(childIds, filteredFromDate, cancellationToken);

                //calling this again, to ensure we wait for the current refresh task to complete before raising the Refreshed event.
                await AwaitRefreshTaskAsync();
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the caller still sees the failure after the finally
                // block has balanced the counter.
                _log.ErrorException("Error in RefreshAsync:" + ex.Message, ex);
                throw;
            }

            finally
            {
                OnRefreshed();
            }
        }

        /// <summary>
        /// Waits for the stored fetch and then clears the shared fields, whatever the outcome.
        /// </summary>
        private async Task AwaitRefreshTaskAsync()
        {
            // Both fields are copied before awaiting, because another refresh may overwrite them
            // while this one waits.
            CancellationToken refreshCancellationToken = _refreshCancellationToken;
            Task refreshTask = _refreshTask;
            if (refreshTask != null)
            {
                try
                {
                    // Cancellation through that refresh's own token is swallowed. Any other
                    // exception, including a cancellation from a different token, propagates.
                    await refreshTask;
                }
                catch (OperationCanceledException ex) when (ex.CancellationToken == refreshCancellationToken)
                {
                    //these are okay, since the refresh task was canceled through its own cancellation token
                }
                finally
                {
                    _refreshCancellationToken = default;
                    _refreshTask = null;
                }
            }
        }

        /// <summary>
        /// Builds the queries, waits for them, and only then touches the bound lists, so a failed
        /// or cancelled fetch leaves the lists as they were.
        /// </summary>
        private async Task RefreshAsync(ISet<int> childIds, DateTimeOffset filteredFromDate,
            CancellationToken cancellationToken)
        {
            // With no child selected there is nothing to query, so the lists are emptied and no
            // request is made.
            if (!childIds.Any())
            {
                Reset();
                return;
            }

            // The feature flag decides how each journal gets its roll. With the flag on, only
            // RollId is selected and rolls are fetched afterwards in batches; with it off, Roll
            // and its Service are expanded inline.
            bool useDailyJournalRollId = await _featureService.GetFeature(cancellationToken, "DailyJournalRollId");

            var childRequestTask = Task.FromResult(Enumerable.Empty<ApiChild>());

            var childIdList = childIds.ToList();
            // One expression per child, OR-ed together starting from false. For ids {3, 8} the
            // filter is false | child 3 | child 8, so a journal that lists either child matches.
            IEnumerable<ODataExpression<DailyJournal>> djChildIdExpressions = childIdList.Select(x =>
                new ODataExpression<DailyJournal>(s => s.Children.Any(c => c.ChildId == x)));
            ODataExpression<DailyJournal> djChildIdFilter = djChildIdExpressions.Aggregate(new ODataExpression<DailyJournal>(_ => false),
                (x, y) => x | y);
            // The cutoff is inclusive, and both filters apply together as an AND.
            ODataExpression<DailyJournal> djDateFilter = new ODataExpression<DailyJournal>(s => s.Date >= filteredFromDate);
            Task<IEnumerable<DailyJournal>> djRequestTask;
            if (useDailyJournalRollId)
            {
                var oDataClient = await _unitOfWork.GetOdataClientAsync();
                djRequestTask = oDataClient.For<DailyJournal>()
                    .Filter(djChildIdFilter)
                    .Filter(djDateFilter)
                    .Expand(dj => dj.Images)
                    .Select(x => x.RollId)
                    .Select(x => x.Images.Select(img => img.Date))
                    .Select(x => x.Images.Select(img => img.ImageId))
                    .Select(x => x.DailyJournalId)
                    .Select(x => x.Date)
                    .Select(x=> x.Title)
                    .FindEntriesAsync(cancellationToken);
            }
            else
            {
                // Selects the whole Roll rather than RollId and expands Roll.Service in the same
                // request.
                var oDataClient = await _unitOfWork.GetOdataClientAsync();
                djRequestTask = oDataClient.For<DailyJournal>()
                    .Filter(djChildIdFilter)
                    .Filter(djDateFilter)
                    .Expand(dj => dj.Images)
                    .Expand(dj => dj.Roll.Service)
                    .Select(x => x.Roll)
                    .Select(x => x.Images.Select(img => img.Date))
                    .Select(x => x.Images.Select(img => img.ImageId))
                    .Select(x => x.DailyJournalId)
                    .Select(x => x.Date)
                    .Select(x => x.Title)
                    .FindEntriesAsync(cancellationToken);
            }

            // The observation filter is built the same way as the journal filter, but observations
            // are sorted by the server, newest date first and then highest id.
            IEnumerable<ODataExpression<Observation>> oChildIdExpressions = childIdList.Select(x =>
                new ODataExpression<Observation>(s => s.Children.Any(c => c.ChildId == x)));
            ODataExpression<Observation> oChildIdFilter = oChildIdExpressions.Aggregate(new ODataExpression<Observation>(_ => false),
                (x, y) => x | y);
            ODataExpression<Observation> oDateFilter = new ODataExpression<Observation>(s => s.Date >= filteredFromDate);
            var observationClient = await _unitOfWork.GetOdataClientAsync();
            Task<IEnumerable<Observation>> oRequestTask = observationClient.For<Observation>()
                .Filter(oChildIdFilter)
                .Filter(oDateFilter)
                .Expand(o => o.Images)
                .Expand(o => o.Roll.Service)
                .OrderByDescending(o => o.Date)
                .ThenByDescending(o => o.ObservationId)
                .FindEntriesAsync(cancellationToken);

            try
            {
                _log.Debug("Waiting for Async Data Tasks to complete");
                // All requests run together. A failure is logged here, and the await on that task
                // below throws it again.
                await Task.WhenAll(childRequestTask, djRequestTask, oRequestTask);
                _log.Debug("Async Data Tasks complete");
            }
            catch (Exception ex)
            {
                _log.ErrorException("error:" + ex.Message, ex);
            }

            IEnumerable<ApiChild> filteredChildren = await childRequestTask;
            List<DailyJournal> filteredDailyJournals =
                (await djRequestTask).OrderByDescending(dj => dj.Date).ThenByDescending(dj => dj.DailyJournalId).ToList();

            // The rolls are fetched only now, because their ids come from the journals just
            // loaded.
            if (useDailyJournalRollId)
            {
                IEnumerable<int> rollIds = filteredDailyJournals.Where(dj => dj.RollId.HasValue).Select(dj => dj.RollId.Value)
                    .Distinct();
                var rolls = await RollsQuery(cancellationToken, rollIds.ToList());
                foreach (DailyJournal dj in filteredDailyJournals)
                {
                    // Journals without a RollId, or whose roll was not returned, end up with a
                    // null Roll.
                    dj.Roll = rolls.FirstOrDefault(r => r.RollId == dj.RollId);
                }
            }

            List<Observation> filteredObservations = (await oRequestTask).ToList();

            // Checked after every fetch and before any list changes, so cancellation stops the
            // refresh without touching the bound lists.
            cancellationToken.ThrowIfCancellationRequested();

            // Union keeps the first copy of each image, judged by DatabaseId and ImageId. An image
            // shared by an observation and a journal therefore appears once, and the whole set is
            // sorted newest first to match the merge order.
            IOrderedEnumerable<Image> images = Enumerable.Empty<Image>()
                .Union(filteredObservations.SelectMany(o => o.Images), ImageEqualityComparer.Default)
                .Union(
                    filteredDailyJournals.Where(dj => dj.Images != null && dj.Images.Count > 0)
                        .SelectMany(dj => dj.Images).ToList(),
                    ImageEqualityComparer.Default)
                .Union(filteredChildren.SelectMany(c => c.Images), ImageEqualityComparer.Default)
                .OrderByDescending(i => i.Date)
                .ThenByDescending(i => i.ImageId);

            // Merged rather than replaced, so bound views get single inserts and removals instead
            // of a full reset.
            MergeCollection(filteredDailyJournals, _filteredDailyJournals,
                dj => dj.Date, dj => dj.DailyJournalId);

            MergeCollection(filteredObservations, _filteredObservations,
                o => o.Date, o => o.ObservationId);

            MergeCollection(images, _filteredImages, i => i.Date, i => i.ImageId);
        }

        /// <summary>
        /// Two images are equal when both DatabaseId and ImageId match, and two nulls count as
        /// equal.
        /// </summary>
        private sealed class ImageEqualityComparer : IEqualityComparer<Image>
        {
            public static IEqualityComparer<Image> Default { get; } = new ImageEqualityComparer();

            public bool Equals(Image leftHandSide, Image rightHandSide)
            {
                if (ReferenceEquals(leftHandSide, null) && ReferenceEquals(rightHandSide, null))
                {
                    return true;
                }

                if (ReferenceEquals(leftHandSide, null) || ReferenceEquals(rightHandSide, null))
                {
                    return false;
                }

                return leftHandSide.DatabaseId == rightHandSide.DatabaseId
                       && leftHandSide.ImageId == rightHandSide.ImageId;
            }

            public int GetHashCode(Image image)
            {
                unchecked
                {
                    // Overflow wraps because of unchecked. For DatabaseId 400 and ImageId 5 the
                    // hash is 3 * 5 = 15, and equal images always hash the same.
                    return image.DatabaseId % 397 * image.ImageId;
                }
            }
        }

        /// <summary>
        /// Fetches rolls by id, with Service expanded, in batches. The result keeps batch order and
        /// has no particular sort.
        /// </summary>
        private async Task<List<ApiRoll>> RollsQuery(CancellationToken cancellationToken, List<int> rollIds)
        {
            var rolls = new List<ApiRoll>(rollIds.Count);
            // Batches of 50 keep each OR filter bounded. For 120 ids this makes three requests of
            // 50, 50 and 20, one after another.
            foreach (IEnumerable<int> batch in rollIds.Batch(50))
            {
                ODataExpression<ApiRoll> rollsIdFilter = batch.Select(x => new ODataExpression<ApiRoll>(r => r.RollId == x)).Aggregate(new ODataExpression<ApiRoll>(_ => false), (x, y) => x | y);
                var oDataClient = await _unitOfWork.GetOdataClientAsync();
                IEnumerable<ApiRoll> currentRolls = await oDataClient.For<ApiRoll>().Expand(r => r.Service).Filter(rollsIdFilter).FindEntriesAsync(cancellationToken);
                rolls.AddRange(currentRolls);
            }

            return rolls;
        }

        /// <summary>
        /// Clearing raises reset notifications on all three lists.
        /// </summary>
        private void Reset()
        {
            _filteredDailyJournals.Clear();
            _filteredObservations.Clear();
            _filteredImages.Clear();
        }

        public bool IsRefreshing { get; private set; }

        public bool GetChildFiltered(int childId)
        {
            // A missing value means selected. A stored false excludes the child.
            return _preferenceService.GetBoolean(string.Format(FilteredKeyFormat, childId)) ?? true;
        }

        public FilterPeriod GetPeriodFiltered()
        {
            // Used when no period has been stored. Enum.Parse takes a stored number that is not a
            // FilterPeriod value as it is; GetDateFilteredFrom then throws on it.
            int defaultValue = (int)FilterPeriod.OneMonth;
            var value = _preferenceService.GetInt32("FilterPeriodKey") ?? defaultValue;
            return (FilterPeriod) Enum.Parse(typeof(FilterPeriod), value.ToString());
        }

        /// <summary>
        /// Gives the start of the period, counted from local midnight today. The DateTime is
        /// converted implicitly with the local offset.
        /// </summary>
        private DateTimeOffset? GetDateFilteredFrom(FilterPeriod filterPeriod)
        {
            DateTime currentDateTime = DateTimeOffset.Now.Date;
            switch (filterPeriod)
            {
                case FilterPeriod.OneWeek:
                    return currentDateTime.AddDays(-7);

                case FilterPeriod.OneMonth:
                    // AddMonths clamps to the last day of a shorter month, so one month before the
                    // 31st can land on the 30th or earlier.
                    return currentDateTime.AddMonths(-1);

                case FilterPeriod.ThreeMonths:
                    return currentDateTime.AddMonths(-3);

                case FilterPeriod.All:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException(nameof(filterPeriod));
            }
        }

        /// <summary>
        /// The preference is saved before the refresh, because RefreshAsync reads it back from the
        /// preference service.
        /// </summary>
        public async Task SetChildFilteredAsync(int childId, bool filtered, CancellationToken cancellationToken)
        {
            _preferenceService.SetBoolean(string.Format(FilteredKeyFormat, childId), filtered);
            await RefreshAsync(cancellationToken);
        }

        public async Task SetPeriodFilteredAsync(FilterPeriod filterPeriod, CancellationToken cancellationToken)
        {
            _preferenceService.SetInt32("FilterPeriodKey", (int)filterPeriod);
            // Listeners hear of the new period before the refresh starts, not after the lists are
            // updated.
            _messenger.Publish(new FilterPeriodChangedMessage(this, filterPeriod));
            await RefreshAsync(cancellationToken);
        }

        /// <summary>
        /// Turns the destination into an exact copy of the source, which must be sorted descending
        /// by date and then id, as the destination is. Every destination item whose key is at least
        /// the current source key is removed, including an item with equal keys, and the source
        /// item is inserted in its place.
        /// </summary>
        private static void MergeCollection<TEntity>(
            IEnumerable<TEntity> sourceEntityCollection,
            IList<TEntity> destinationEntityCollection,
            Func<TEntity, DateTimeOffset> dateKeyFunc,
            Func<TEntity, int> idKeyFunc)
        {
            // Everything before this index already matches the source.
            int destinationInsertionIndex = 0;
            foreach (TEntity sourceEntity in sourceEntityCollection)
            {
                DateTimeOffset sourceDateKey = dateKeyFunc(sourceEntity);
                int sourceIdKey = idKeyFunc(sourceEntity);
                while (destinationInsertionIndex < destinationEntityCollection.Count)
                {
                    TEntity destinationEntity = destinationEntityCollection[destinationInsertionIndex];
                    DateTimeOffset destinationDateKey = dateKeyFunc(destinationEntity);
                    int destinationIdKey = idKeyFunc(destinationEntity);
                    // A destination item with a lower key sorts after the source item, so the
                    // source item goes before it. For destination keys (5,1),(3,2) and source keys
                    // (4,7),(3,2): (5,1) is removed and (4,7) goes in front of (3,2). Then the old
                    // (3,2) is removed and the new (3,2) is added, giving (4,7),(3,2).
                    bool insertSourceEntityBeforeCurrentIndex = destinationDateKey < sourceDateKey ||
                                                                (destinationDateKey == sourceDateKey &&
                                                                 destinationIdKey < sourceIdKey);
                    if (insertSourceEntityBeforeCurrentIndex)
                    {
                        break;
                    }

                    destinationEntityCollection.RemoveAt(destinationInsertionIndex);
                }

                // The index is advanced past the inserted item, so the next source item is
                // compared against the remaining destination items.
                destinationEntityCollection.Insert(destinationInsertionIndex++, sourceEntity);
            }

            // Any items left are older than every source item and are absent from the source, so
            // they are removed.
            while (destinationInsertionIndex != destinationEntityCollection.Count)
            {
                destinationEntityCollection.RemoveAt(destinationInsertionIndex);
            }
        }

        public event EventHandler Refreshed;
        public event EventHandler Refreshing;

        public ReadOnlyObservableCollection<DailyJournal> FilteredDailyJournals { get; }
        public ReadOnlyObservableCollection<Observation> FilteredObservations { get; }
        public ReadOnlyObservableCollection<Image> FilteredImages { get; }

        /// <summary>
        /// Called once per OnRefreshing. The event fires only when the last overlapping refresh
        /// finishes.
        /// </summary>
        private void OnRefreshed()
        {
            // For two overlapping refreshes, OnRefreshing takes the count 0→1 and raises
            // Refreshing, then 1→2 and is silent. OnRefreshed takes it 2→1 and is silent, then 1→0
            // and raises Refreshed.
            if (--_refreshCount > 0)
            {
                return;
            }

            IsRefreshing = false;
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        private void OnRefreshing()
        {
            // The count is compared before it is incremented, so only the call that finds it at
            // zero raises Refreshing.
            if (_refreshCount++ > 0)
            {
                return;
            }

            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// These fields are shared by overlapping refreshes. The task and its token are set
        /// together in RefreshAsync and cleared together in AwaitRefreshTaskAsync.
        /// </summary>
        private int _refreshCount;
        private Task _refreshTask;
        private CancellationToken _refreshCancellationToken;
    }
}
