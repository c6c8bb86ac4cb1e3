/*
 * Starts the app by registering MockDataStore, AlertService and SettingsService with the
 * DependencyService and then showing AppShell as the main page.
 */
using QualaRex.Functions;
using QualaRex.Services;
using QualaRex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QualaRex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Stays null until a MockDataStore is constructed and sets it from ApiUriSelecter, and is
        /// used as the host for API requests.
        /// </summary>
        public static string ApiUrl;

        public App()
        {
            InitializeComponent();

            // These registrations happen before AppShell is created, so pages it builds can
            // resolve these services.
            DependencyService.Register<MockDataStore>();
            DependencyService.Register<AlertService>();
            DependencyService.Register<SettingsService>();
            MainPage = new AppShell();
        }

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
