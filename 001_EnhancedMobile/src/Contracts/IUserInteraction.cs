using System.Threading.Tasks;

namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// Dialogs shown to the user; each task completes when the user dismisses the dialog.
    /// </summary>
    public interface IUserInteraction
    {
        Task AlertAsync(string message, string title = "", string okButton = "OK");

        Task<ConfirmThreeButtonsResponse> ConfirmThreeButtonsAsync(string message, string title = null, string positive = "Yes", string negative = "No", string neutral = "Maybe");
    }
}
