/*
 * Code-behind for the second sample page, which stores its view model only in the page's
 * BindingContext and raises a property change when it is replaced.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Sample
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecondPage : ContentPage, IViewModelPage<SecondPageViewModel>
    {
        public SecondPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts BindingContext back, so a context of any other type makes the cast
        /// throw.
        /// </summary>
        public SecondPageViewModel ViewModel
        {
            get => (SecondPageViewModel)BindingContext;
            set
            {
                // Equal values return early, so the context is not reset and no redundant change
                // notification fires.
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged();
            }
        }
    }
}
