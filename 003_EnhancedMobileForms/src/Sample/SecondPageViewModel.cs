/*
 * View model for the second sample page: Initialise copies the passed parameter into
 * ParameterValue, and two commands use the navigation service to push the third page or pop back.
 */
using System.Windows.Input;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Sample
{
    public class SecondPageViewModel : IViewModel<SecondPageParams>
    {
        private readonly INavigationService _navigationService;

        public string ParameterValue { get; private set; }
        /// <summary>
        /// The getter builds a new Command on every read, so each binding receives its own
        /// instance.
        /// </summary>
        public ICommand NavigateCommand => new Command(() =>
        {
            _navigationService.PushAsync<ThirdPageViewModel>();
        });

        public ICommand NavigateBackCommand => new Command(() =>
        {
            _navigationService.PopAsync(default);
        });

        public SecondPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void Initialise(SecondPageParams parameters)
        {
            // The parameters object must be non-null, or this line throws.
            ParameterValue = parameters.SomeValue;
        }
    }
}
