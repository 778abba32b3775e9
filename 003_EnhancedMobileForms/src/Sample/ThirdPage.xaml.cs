/*
 * Code-behind for the third sample page, keeping its view model in BindingContext and notifying
 * when it is replaced.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Sample
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPage : ContentPage, IViewModelPage<ThirdPageViewModel>
    {
        public ThirdPage()
        {
            InitializeComponent();
        }

        public ThirdPageViewModel ViewModel
        {
            // Casts BindingContext; a context of any other type makes this getter throw.
            get => (ThirdPageViewModel) BindingContext;
            set
            {
                // Equal values return early so no change notification fires.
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
