using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;

namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// Base of the content services: a refresh runs alongside the caller's delay task, and
    /// Refreshed is raised once both have finished.
    /// </summary>
    public abstract class ContentAvailableService : IContentAvailableService
    {
        public abstract bool ContentAvailable { get; }

        public event EventHandler Refreshed;

        public async Task RefreshAsync(Task delayTask, CancellationToken cancellationToken)
        {
            await Task.WhenAll(delayTask, RefreshAsync(cancellationToken));

            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        protected abstract Task RefreshAsync(CancellationToken cancellationToken);
    }
}
