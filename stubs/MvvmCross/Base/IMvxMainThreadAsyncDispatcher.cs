// Stand-in for MvvmCross's main-thread dispatcher (written from this app's calls): property
// change notifications and main-thread message subscriptions are delivered through it. The host
// registers its own in IoC; without one, actions run inline on the calling thread.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        /// <summary>
        /// Runs the action on the main thread; the task completes when it has run.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Action action);
    }
}
