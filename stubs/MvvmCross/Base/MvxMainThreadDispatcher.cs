// Stand-in for MvvmCross's main-thread dispatching (written from this app's calls): finds the
// dispatcher the host registered, else runs inline.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public sealed class MvxMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        /// <summary>
        /// Runs every action at once on the calling thread; what the action throws reaches the caller.
        /// </summary>
        public static readonly MvxMainThreadDispatcher Inline = new MvxMainThreadDispatcher();

        private MvxMainThreadDispatcher()
        {
        }

        /// <summary>
        /// The dispatcher registered in IoC, or <see cref="Inline"/> when none is.
        /// </summary>
        public static IMvxMainThreadAsyncDispatcher Current =>
            Mvx.IoCProvider.TryResolve<IMvxMainThreadAsyncDispatcher>(out var dispatcher) ? dispatcher : Inline;

        public Task ExecuteOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }
    }
}
