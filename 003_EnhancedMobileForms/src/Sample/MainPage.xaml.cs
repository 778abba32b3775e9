/*
 * A Xamarin.Forms page that stores its view model as its BindingContext, and a view model that
 * exposes display text, an editable value and a command. The command asks the injected navigation
 * service to open the second page's view model with a parameter object.
 */
using System.ComponentModel;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Sample
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage, IViewModelPage<MainPageViewModel>
    {
        public MainPage()
        {
            InitializeComponent();
        }

        public MainPageViewModel ViewModel
        {
            // The cast returns null when BindingContext is null, and throws InvalidCastException
            // if something other than a MainPageViewModel was bound.
            get => (MainPageViewModel)BindingContext;
            set
            {
                // Assigning the same instance again returns early, so BindingContext is not reset
                // and no PropertyChanged notification is raised.
                if (Equals(ViewModel, value))
                {
                    return;
                }
                BindingContext = value;
                OnPropertyChanged();
            }
        }
    }

    public class MainPageViewModel : IViewModel
    {
        private readonly INavigationService _navigationService;
        public string Text => "Something";
        public string TextBoxValue { get; set; }

        /// <summary>
        /// A new Command is built on every read of this property. The PushAsync task is not
        /// awaited, so Execute returns before navigation completes.
        /// </summary>
        public ICommand NavigateCommand => new Command(() =>
        {
            _navigationService.PushAsync<SecondPageViewModel, SecondPageParams>(
                new SecondPageParams { SomeValue = "Second Page navigated" });
        });

        public MainPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
    }


}
