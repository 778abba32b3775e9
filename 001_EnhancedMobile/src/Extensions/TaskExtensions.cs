using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Stops waiting, with an OperationCanceledException, as soon as the token is cancelled;
        /// the task itself runs on.
        /// </summary>
        public static Task<TResult> WithCancellationToken<TResult>(this Task<TResult> task, CancellationToken cancellationToken)
        {
            return task.WaitAsync(cancellationToken);
        }
    }
}
