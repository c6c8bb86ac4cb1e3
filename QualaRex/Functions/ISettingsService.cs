/*
 * CheckForPermissionAsync resolves this through DependencyService and calls it when the settings
 * button is chosen after a denial.
 */
namespace QualaRex.Functions {
    public interface ISettingsService {
        void OpenAppSettings();
    }
}
