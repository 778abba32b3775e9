using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Enhanced.Mobile.Forms.Services
{
    /// <summary>
    /// Alerts through UserDialogs; the task ends when the alert is dismissed.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            return UserDialogs.Instance.AlertAsync(message, title, okText, cancelToken);
        }
    }
}
