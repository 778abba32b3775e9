using System.Threading.Tasks;
using Acr.UserDialogs;
using Enhanced.Mobile.Contracts;
using JetBrains.Annotations;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// Dialogs through UserDialogs. A three-button question is an action sheet: the title above the
    /// message, the positive and negative buttons, and the neutral one as its cancel button.
    /// </summary>
    [UsedImplicitly]
    internal sealed class UserInteraction : IUserInteraction
    {
        public Task AlertAsync(string message, string title = "", string okButton = "OK")
        {
            return UserDialogs.Instance.AlertAsync(message, title, okButton);
        }

        public async Task<ConfirmThreeButtonsResponse> ConfirmThreeButtonsAsync(string message, string title = null, string positive = "Yes", string negative = "No", string neutral = "Maybe")
        {
            var heading = string.IsNullOrEmpty(title) ? message : title + "\n" + message;
            var pressed = await UserDialogs.Instance.ActionSheetAsync(heading, neutral, null, null, positive, negative);

            if (pressed == positive)
            {
                return ConfirmThreeButtonsResponse.Positive;
            }

            return pressed == negative ? ConfirmThreeButtonsResponse.Negative : ConfirmThreeButtonsResponse.Neutral;
        }
    }
}
