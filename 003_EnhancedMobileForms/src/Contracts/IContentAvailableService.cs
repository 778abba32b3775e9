/*
 * Declares a content-available flag, an async refresh that takes a delay task and a cancellation
 * token, and a Refreshed event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IContentAvailableService
    {
        bool ContentAvailable { get; }

        Task RefreshAsync(Task delayTask, CancellationToken cancellationToken);

        event EventHandler Refreshed;
    }
}
