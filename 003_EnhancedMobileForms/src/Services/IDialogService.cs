/*
 * Awaitable alert with a required message; title, button text and cancellation token are optional
 * and default to null.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Services
{
    public interface IDialogService
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
    }
}
