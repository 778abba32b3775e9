/*
 * Adds a read-only collection of children to the content-available contract.
 */
using Enhanced.Mobile.Forms.Dto;
using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IObvitroContentAvailableService : IContentAvailableService
    {
        IReadOnlyCollection<ApiChild> Children { get; }
    }
}
