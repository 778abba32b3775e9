using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms
{
    [XamlFilePath("App.xaml")]
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Loads the markup in App.xaml, which declares no resources of its own.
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
