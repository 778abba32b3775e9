/*
 * Runs the root get-started screen. On initialization it may open release notes, and on a counted
 * schedule it asks the user to rate the app, saving the answers through the preference service.
 * Its action command refreshes two content-availability services in parallel behind one shared
 * one-second delay, then runs ShowWelcomeCommand if either reports content. The header and text
 * properties return fixed resource strings, so the text properties keep their content-unavailable
 * wording after any refresh.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.Resources.Shared;

namespace Enhanced.Mobile.ViewModels.Shared
{
    [RootViewModel]
    public sealed class GetStartedViewModel : BaseCallToActionViewModel
    {
        readonly IEnrolContentAvailableService _enrolContentAvailableService;
        readonly IObvitroContentAvailableService _obvitroContentAvailableService;
        readonly IPreferenceService _preferenceService;
        readonly IUserInteraction _userInteraction;
        readonly IStoreService _storeService;

        public GetStartedViewModel(IEnrolContentAvailableService enrolContentAvailableService, IObvitroContentAvailableService obvitroContentAvailableService, IPreferenceService preferenceService, IUserInteraction userInteraction, IStoreService storeService)
        {
            _enrolContentAvailableService = enrolContentAvailableService;
            _obvitroContentAvailableService = obvitroContentAvailableService;
            _preferenceService = preferenceService;
            _userInteraction = userInteraction;
            _storeService = storeService;

            // The action command is enabled through the base class's CanAction flag. Its caption
            // is Refresh.
            ActionCommand = new AsyncDelegateCommand(ActionAsync, () => this.CanAction);
            ActionTitle = "Refresh";
            ShowWelcomeCommand = new AsyncDelegateCommand(ShowWelcome);
        }

        public ICommand ShowWelcomeCommand
        {
            get { return _showWelcomeCommand; }
            private set
            {
                if (Equals(_showWelcomeCommand, value))
                {
                    return;
                }
                _showWelcomeCommand = value;
                RaisePropertyChanged(() => ShowWelcomeCommand);
            }
        }

        ICommand _showWelcomeCommand;

        /// <summary>
        /// Sends a ShowWelcomePresentationHint to the presenter. The cancellation token is not
        /// passed on.
        /// </summary>
        async Task ShowWelcome(CancellationToken cancellationToken)
        {
            await ChangePresentation(new ShowWelcomePresentationHint());
        }

        public string EnrolHeader
        {
            get { return GetStartedViewModelResources.EnrolHeader; }
        }

        public string EnrolText
        {
            get { return GetStartedViewModelResources.EnrolContentUnavailable; }
        }

        public string ObvitroHeader
        {
            get { return GetStartedViewModelResources.ObvitroHeader; }
        }

        public string ObvitroText
        {
            get { return GetStartedViewModelResources.ObvitroContentUnavailable; }
        }

        public override async Task Initialize()
        {
            // A stored LastRun that is absent, 0 or 2 is raised to 3 and the notes are shown; 3 or
            // more skips them. The value is saved before the await, so an error while showing the
            // notes does not bring them back next time.
            const int releaseNotesLastRun = 3;
            int lastRun = _preferenceService.GetInt32("LastRun") ?? 0;
            if (lastRun < releaseNotesLastRun)
            {
                _preferenceService.SetInt32("LastRun", releaseNotesLastRun);
                await ShowViewModel<ReleaseNotesViewModel>();
            }

            // After a Rate or No thanks answer, this flag ends the method and the counter is never
            // touched again.
            bool optOutOfRating = _preferenceService.GetBoolean("OptOutOfRating") ?? false;
            if (optOutOfRating)
            {
                return;
            }
            // Counter trace: from absent (0), five runs store 1 through 5 and return. The sixth
            // run finds 5, resets to 0 and prompts, so the prompt comes back every sixth
            // initialization.
            const int rateWhenSignIns = 5;
            var signInsWithoutRatingPrompt = _preferenceService.GetInt32("SignInsWithoutRatingPrompt") ?? 0;
            if (signInsWithoutRatingPrompt < rateWhenSignIns)
            {
                _preferenceService.SetInt32("SignInsWithoutRatingPrompt", signInsWithoutRatingPrompt + 1);
                return;
            }
            // The reset comes before the dialog, so Remind me later needs no handling and just
            // waits for another full cycle.
            _preferenceService.SetInt32("SignInsWithoutRatingPrompt", 0);
            var result = await _userInteraction.ConfirmThreeButtonsAsync("We hope you're enjoying the My Family Lounge app. Do you mind taking a moment to rate it? It won't take more than a minute and your feedback will be very important to us.", "Rate My Family Lounge", "Rate", "No, thanks / I've already rated", "Remind me later");
            switch (result)
            {
                // Rate and No thanks both set the opt-out flag, and Rate also opens the store.
                // Both then jump to Neutral, which only breaks.
                case ConfirmThreeButtonsResponse.Positive:
                    _preferenceService.SetBoolean("OptOutOfRating", true);
                    _storeService.Show();
                    goto case ConfirmThreeButtonsResponse.Neutral;
                case ConfirmThreeButtonsResponse.Negative:
                    _preferenceService.SetBoolean("OptOutOfRating", true);
                    goto case ConfirmThreeButtonsResponse.Neutral;
                case ConfirmThreeButtonsResponse.Neutral:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("result");
            }
        }

        /// <summary>
        /// One 1000 ms delay task is given to both refresh calls, and all three are awaited, so the
        /// refresh takes at least a second. If the token is cancelled, awaiting WhenAll throws a
        /// cancellation exception.
        /// </summary>
        async Task ActionAsync(CancellationToken cancellationToken)
        {
            var enrolContentAvailableDelayTask = Task.Delay(1000, cancellationToken);
            var enrolContentAvailableTask = _enrolContentAvailableService.RefreshAsync(enrolContentAvailableDelayTask, cancellationToken);
            var obvitroContentAvailableTask = _obvitroContentAvailableService.RefreshAsync(enrolContentAvailableDelayTask, cancellationToken);
            await Task.WhenAll(enrolContentAvailableDelayTask, enrolContentAvailableTask, obvitroContentAvailableTask);
            // The flags are read only after both refreshes finish. If neither service reports
            // content, the screen stays as it is.
            if (_enrolContentAvailableService.ContentAvailable || _obvitroContentAvailableService.ContentAvailable)
            {
                ShowWelcomeCommand.Execute(null);
            }
        }
    }
}
