/*
 * For users with enrol access, loads the children that have at least one daily journal or
 * observation and exposes them as a read-only collection. ContentAvailable reports whether that
 * collection is non-empty. Sign-out resets it to a shared empty collection, so no children from a
 * previous session remain.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;


namespace Enhanced.Mobile.Providers
{
    internal sealed class ObvitroContentAvailableService : ContentAvailableService, IObvitroContentAvailableService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IUnitOfWork _unitOfWork;
        private static readonly IReadOnlyCollection<ApiChild> EmptyChildren = new ReadOnlyCollection<ApiChild>(new List<ApiChild>());

        public IReadOnlyCollection<ApiChild> Children { get; private set; } = EmptyChildren;

        public ObvitroContentAvailableService(IAuthenticationService authenticationService, IUnitOfWork unitOfWork)
        {
            authenticationService.SignedOut += (c, e) => Children = EmptyChildren;
            _authenticationService = authenticationService;
            _unitOfWork = unitOfWork;
        }

        public override bool ContentAvailable => Children.Any();

        protected override async Task RefreshAsync(CancellationToken cancellationToken)
        {
            // Without enrol access the refresh leaves Children as it was.
            if (!_authenticationService.HasEnrolAccess())
            {
                return;
            }

            var client = await _unitOfWork.GetOdataClientAsync();

            // The Any checks sit inside the OData filter, so the server selects the children
            // rather than the app loading every child.
            var children = await client.For<ApiChild>()
                .Filter(c => c.DailyJournals.Any() || c.Observations.Any())
                .FindEntriesAsync(cancellationToken);
            // The results are wrapped in a new read-only collection, so callers cannot add or
            // remove children.
            Children = new ReadOnlyCollection<ApiChild>(children.ToList());
        }
    }
}
