// Stand-in for MvvmCross's subscription token (written from this app's calls): disposing it ends
// the subscription; while it lives it keeps a weakly held action alive.
using System;
using System.Threading;

namespace MvvmCross.Plugin.Messenger
{
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly object _keptAlive;
        private Action _unsubscribe;

        internal MvxSubscriptionToken(Guid id, Action unsubscribe, object keptAlive)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _keptAlive = keptAlive;
        }

        public Guid Id { get; }

        /// <summary>
        /// Safe to call more than once.
        /// </summary>
        public void Dispose()
        {
            Interlocked.Exchange(ref _unsubscribe, null)?.Invoke();
        }
    }
}
