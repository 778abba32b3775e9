// Stand-in for MvvmCross's Android main-thread dispatcher (written from this app's calls): work asked for on
// the main thread runs at once when already there, else is posted to Android's main loop.
using System;
using System.Threading.Tasks;
using Android.OS;
using MvvmCross.Base;

namespace MvvmCross.Platforms.Android.Core
{
    public class MvxAndroidMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public Task ExecuteOnMainThreadAsync(Action action)
        {
            if (MainLoop.IsMainThread)
            {
                action();
                return Task.CompletedTask;
            }

            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainLoop.Post(() =>
            {
                try
                {
                    action();
                    completion.SetResult(true);
                }
                catch (Exception exception)
                {
                    completion.SetException(exception);
                }
            });
            return completion.Task;
        }
    }
}
