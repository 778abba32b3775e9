// Stand-in for MvvmCross's app start (written from this app's calls): Start navigates to the
// first view model.
using System;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        /// <summary>
        /// Starts navigation to the first view model; <paramref name="hint"/> is passed on to it.
        /// </summary>
        void Start(object hint = null);

        /// <summary>
        /// As Start, but the task completes when that navigation has.
        /// </summary>
        Task StartAsync(object hint = null);
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }

        protected IMvxNavigationService NavigationService { get; }

        /// <summary>
        /// Does not wait for the navigation: a failure thrown before its first await reaches the
        /// caller, a later one is written to the log.
        /// </summary>
        public void Start(object hint = null)
        {
            var task = StartAsync(hint);
            if (task.IsFaulted)
            {
                task.GetAwaiter().GetResult();
            }

            task.ContinueWith(
                t => MvxLog.Error(t.Exception.GetBaseException(), "App start failed"),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public Task StartAsync(object hint = null)
        {
            return NavigateToFirstViewModel(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
