using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Loads the markup in App.xaml, which declares the resources that pages share.
        /// </summary>
        public App() => InitializeComponent();

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
