/*
 * Adds rolls keyed by child, as an ILookup that returns an empty sequence for an absent child,
 * plus a check on a provider and service pair.
 */
using Enhanced.Mobile.Forms.Dto;
using System.Linq;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IEnrolContentAvailableService : IContentAvailableService
    {
        ILookup<ApiChild, ApiRoll> ChildRolls { get; }

        bool IsServiceEnrol(int providerId, int serviceId);
    }
}
