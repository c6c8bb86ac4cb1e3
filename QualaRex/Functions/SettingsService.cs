/*
 * Opens this app's page in the device settings through Xamarin.Essentials.
 */
using Xamarin.Essentials;

namespace QualaRex.Functions {
    public class SettingsService : ISettingsService {
        public void OpenAppSettings()
        {
            AppInfo.ShowSettingsUI();
        }
    }
}
