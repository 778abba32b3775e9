/*
 * Loads, for a user with enrol access, the children and the rolls each child can book casually,
 * and keeps them as a child-to-rolls lookup. RefreshAsync fetches children with their services and
 * rolls, merges rolls returned by per-child server queries with rolls judged eligible locally,
 * then attaches each roll's service and filters and sorts the result into ChildRolls.
 * ProviderServiceIds is a provider-to-services map built lazily from ChildRolls. Refresh and
 * sign-out clear that map, so the next read rebuilds it from the current rolls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Specifications;
using MoreLinq.Extensions;
using static Enhanced.Mobile.Extensions.ChildExtensions;
using static Enhanced.Mobile.Forms.Dto.ApiChild;

namespace Enhanced.Mobile.Providers
{
    internal sealed class EnrolContentAvailableService : ContentAvailableService, IEnrolContentAvailableService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// An empty lookup shared as the "no data" value, so ChildRolls is never null and
        /// ContentAvailable is false.
        /// </summary>
        private static readonly ILookup<ApiChild, ApiRoll> EmptyChildRolls = Enumerable.Empty<ApiChild>().ToLookup(c => c, _ => (ApiRoll)null);

        internal Dictionary<int, List<int>> _providerServiceIds = new Dictionary<int, List<int>>();
        public ILookup<ApiChild, ApiRoll> ChildRolls { get; internal set; } = EmptyChildRolls;

        public EnrolContentAvailableService(IAuthenticationService authenticationService, IUnitOfWork unitOfWork)
        {
            // Sign-out drops the cached rolls and the provider/service map built from them, so the
            // next user never sees the previous user's children or enrolments.
            authenticationService.SignedOut += (c, e) =>
            {
                ChildRolls = EmptyChildRolls;
                _providerServiceIds.Clear();
            };
            _authenticationService = authenticationService;
            _unitOfWork = unitOfWork;
        }

        internal Dictionary<int, List<int>> ProviderServiceIds
        {
            get
            {
                // A non-empty map is treated as already built. An empty map is rebuilt on every
                // read, including when the rebuild finds nothing.
                if (_providerServiceIds.Count != 0)
                {
                    return _providerServiceIds;
                }

                // Only children that appear as keys in ChildRolls are scanned, so a child with no
                // qualifying rolls contributes no services.
                foreach (IGrouping<ApiChild, ApiRoll> childRoll in ChildRolls)
                {
                    foreach (ApiService service in childRoll.Key.Services)
                    {
                        if (service.EnrolEnabled == false)
                        {
                            continue;
                        }

                        // SupportId is expected as "provider-service". For example, "12-34" adds
                        // service 34 under provider 12, while "12" or "a-34" is skipped.
                        string[] serviceIdParts = service.SupportId.Split('-');
                        if (serviceIdParts.Length != 2 || int.TryParse(serviceIdParts[0], out var providerId) == false || int.TryParse(serviceIdParts[1], out var serviceId) == false)
                        {
                            continue;
                        }

                        if (!_providerServiceIds.ContainsKey(providerId))
                        {
                            _providerServiceIds.Add(providerId, new List<int>());
                        }

                        // No duplicate check: a service shared by two children is added to the
                        // list twice, which Contains in IsServiceEnrol tolerates.
                        _providerServiceIds[providerId].Add(serviceId);
                    }
                }

                return _providerServiceIds;
            }
        }

        public bool IsServiceEnrol(int providerId, int serviceId)
        {
            Dictionary<int, List<int>> providerServiceIds = ProviderServiceIds;
            // True only when the provider has an entry and that entry lists the service.
            if (providerServiceIds.ContainsKey(providerId) == false || providerServiceIds[providerId].Contains(serviceId) == false)
            {
                return false;
            }

            return true;
        }

        public override bool ContentAvailable => ChildRolls.Any();

        /// <summary>
        /// Returned as an expression tree rather than a delegate, so a query provider can translate
        /// the test for active, non-orphan children.
        /// </summary>
        public static System.Linq.Expressions.Expression<System.Func<Child, bool>> EnrolChildPredicate()
        {
            return c => c.Active && !c.IsOrphanRecord;
        }

        protected override async Task RefreshAsync(CancellationToken cancellationToken)
        {
            // Without enrol access the refresh leaves ChildRolls and the map untouched.
            if (!_authenticationService.HasEnrolAccess())
            {
                return;
            }

            // Cleared before fetching so that the next ProviderServiceIds read rebuilds the map
            // from the new ChildRolls.
            _providerServiceIds.Clear();

            List<ApiChild> children;

            try
            {
                // Services and their rolls are expanded in the same request because GetChildRolls
                // later maps every roll id back to its service from this data.
                IEnumerable<ApiChild> fetchedChildren = await (await _unitOfWork.GetOdataClientAsync()).For<ApiChild>()
                    .Filter(EnrolChildSpecification.Predicate())
                    .Expand(c => c.Services)
                    .Expand(c => c.Services.Select(s => s.Rolls))
                    .FindEntriesAsync(cancellationToken);
                children = fetchedChildren.ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // The exception is rethrown after logging, so ChildRolls keeps its previous value
                // when the fetch fails.
                throw;
            }

            List<ChildRoll> childRollsForBookings = await GetBookedRollsForChildren(children, cancellationToken);
            List<ChildRoll> eligibleRolls = GetEligibleRollsForChildren(children);
            ChildRolls = GetChildRolls(children, DeduplicateChildRolls(childRollsForBookings, eligibleRolls));
        }

        private List<ChildRoll> DeduplicateChildRolls(List<ChildRoll> childRollsForBookings, List<ChildRoll> eligibleRolls)
        {
            // Union removes rolls found by both sources, using ChildRoll's default equality.
            return childRollsForBookings.Union(eligibleRolls).ToList();
        }

        private async Task<List<ChildRoll>> GetBookedRollsForChildren(IList<ApiChild> children, CancellationToken cancellationToken)
        {
            // Allows at most four roll queries to run at once. The using block disposes the
            // semaphore only after WhenAll has awaited every task.
            using (var semaphoreSlim = new SemaphoreSlim(4))
            {
                var spec = new CasualBookingServiceSpecification();

                List<Task<IEnumerable<ChildRoll>>> childRollsTasks = new List<Task<IEnumerable<ChildRoll>>>();
                foreach (ApiChild child in children)
                {
                    List<ApiService> services = spec.SatisfiedBy(child.Services.AsQueryable()).ToList();
                    Task<IEnumerable<ChildRoll>> childRolls = GetChildRollsAsync(semaphoreSlim, child, services, cancellationToken);
                    childRollsTasks.Add(childRolls);
                }

                await Task.WhenAll(childRollsTasks);

                // Reading Result is non-blocking here because WhenAll has completed. If any query
                // faulted, WhenAll has already thrown.
                return childRollsTasks.SelectMany(t => t.Result).ToList();
            }
        }

        private List<ChildRoll> GetEligibleRollsForChildren(IList<ApiChild> children)
        {
            var spec = new CasualBookingServiceSpecification();

            var eligibleRolls = new List<ChildRoll>();
            foreach (ApiChild child in children)
            {
                List<ApiService> validServices = spec.SatisfiedBy(child.Services.AsQueryable()).ToList();
                // Only services that do not require a permanent booking count here, and only rolls
                // that have casual booking enabled and that the child can attend.
                IEnumerable<ApiRoll> rollsForService =
                    from s in validServices.Where(s => s.CasualBookingRequiresPermanentBooking == false)
                    from r in s.Rolls.Where(r => r.IsCasualBookingEnabled && child.CanAttendRoll(r))
                    select r;

                eligibleRolls.AddRange(rollsForService.Select(r => new ChildRoll(child, r)));
            }
            return eligibleRolls;
        }

        private static ILookup<ApiChild, ApiRoll> GetChildRolls(IEnumerable<ApiChild> children, ICollection<ChildRoll> childRolls)
        {
            var rollsWithService = new Dictionary<int, Service>();

            // When a roll id occurs under several services, the last one visited wins.
            foreach (ApiService service in children.SelectMany(c => c.Services))
            {
                foreach (ApiRoll roll in service.Rolls)
                {
                    rollsWithService[roll.RollId] = service;
                }
            }

            foreach (ApiRoll roll in childRolls.Select(t => t.Roll))
            {
                // Every roll in childRolls must have its RollId among the fetched services' rolls,
                // otherwise this indexer throws KeyNotFoundException.
                roll.Service = rollsWithService[roll.RollId];
            }

            // Keeps active, non-orphan rolls that allow casual or waitlist booking. Children are
            // ordered by given name then surname, and rolls by name, and ToLookup keeps that
            // order.
            return childRolls
                .Where(x => x.Roll.Active && !x.Roll.IsOrphanRecord && (x.Roll.IsCasualBookingEnabled || x.Roll.IsWaitlistBookingEnabled))
                .OrderBy(x => x.Child.GivenName)
                .ThenBy(x => x.Child.Surname)
                .ThenBy(x => x.Roll.Name)
                .ToLookup(x => x.Child, x => x.Roll);
        }

        private async Task<IEnumerable<ChildRoll>> GetChildRollsAsync(SemaphoreSlim semaphoreSlim, ApiChild child, IEnumerable<ApiService> services, CancellationToken cancellationToken)
        {
            // Cancellation while waiting throws before the try block, so no permit is released
            // that was never taken.
            await semaphoreSlim.WaitAsync(cancellationToken);
            try
            {
                var casualBookingRollSpecification = new CasualBookingRollSpecification(child.ChildId, services.Select(s => s.ServiceId));
                var client = await _unitOfWork.GetOdataClientAsync();

                return (await client.For<ApiRoll>().Filter(casualBookingRollSpecification.Predicate).FindEntriesAsync(cancellationToken)).Select(r => new ChildRoll(child, r)).ToList();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }
    }
}
