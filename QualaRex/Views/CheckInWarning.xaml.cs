/*
 * Shows a localized warning for an attendance validation result that did not pass, and lets the
 * user retry. The constructor turns the result code into a message. The retry handler asks again
 * for the required permission and only leaves the page once it is granted.
 */
using static QualaRex.Functions.General;
using QualaRex.Models;
using QualaRex.Resx;
using GoogleVisionBarCodeScanner;
using Xamarin.Forms;

namespace QualaRex.Views
{
    public partial class CheckInWarning : ContentPage
    {
        public CheckInWarning(EmployeeAttendanceValidationDetails employeeAttendanceValidationDetails)
        {
            // This must run before the switch, because it creates the WarningText label that each
            // case writes to.
            InitializeComponent();
            // Each listed result has its own resource string, so adding a result value means
            // adding a case here and a matching AppResources entry.
            switch (employeeAttendanceValidationDetails.Result)
            {
                case Functions.URNValidationResult.DeviceLocationMocked:
                    WarningText.Text = AppResources.WarningDeviceLocationMocked;
                    break;
                case Functions.URNValidationResult.DeviceLocationNotDefined:
                    WarningText.Text = AppResources.WarningDeviceLocationNotDefined;
                    break;
                case Functions.URNValidationResult.DeviceLocationNotEnabled:
                    WarningText.Text = AppResources.WarningDeviceLocationNotEnabled;
                    break;
                case Functions.URNValidationResult.DeviceLocationNotSupported:
                    WarningText.Text = AppResources.WarningDeviceLocationNotSupported;
                    break;
                case Functions.URNValidationResult.DeviceLocationPermissionDenied:
                    WarningText.Text = AppResources.WarningDeviceLocationPermissionDenied;
                    break;
                case Functions.URNValidationResult.EmployeeNotInBranch:
                    WarningText.Text = AppResources.WarningEmployeeNotInBranch;
                    break;
                case Functions.URNValidationResult.EmployeeNotActive:
                    WarningText.Text = AppResources.WarningEmployeeNotActive;
                    break;
                case Functions.URNValidationResult.BranchInactive:
                    WarningText.Text = AppResources.WarningBranchInactive;
                    break;
                case Functions.URNValidationResult.BranchNotDefined:
                    WarningText.Text = AppResources.WarningBranchNotDefined;
                    break;
                case Functions.URNValidationResult.BranchLocationUndefined:
                    WarningText.Text = AppResources.WarningBranchLocationUndefined;
                    break;
                case Functions.URNValidationResult.InvalidURN:
                    WarningText.Text = AppResources.WarningInvalidURN;
                    break;
                case Functions.URNValidationResult.NoWebResponse:
                    WarningText.Text = AppResources.WarningNoWebResponse;
                    break;
                case Functions.URNValidationResult.NoInternetConnection:
                    WarningText.Text = AppResources.WarningNoInternetConnection;
                    break;
                // This covers any result not listed above. It logs an error and reuses the
                // try-again button caption as the warning text, so the label is never left empty.
                default:
                    LogEntry.Create(Functions.LoggingEventType.Error, "An Unknown error ocurred");
                    WarningText.Text = AppResources.ButtonTryAgain;
                    break;
            }            
        }

        /// <summary>
        /// The user can tap this repeatedly. Each tap asks for permission again rather than reusing
        /// an earlier answer.
        /// </summary>
        async void TryAgainButtonClicked(object sender, System.EventArgs args)
        {
            var hasPermission = await Methods.AskForRequiredPermission();
            if (hasPermission)
            {
                // The scanning flag is set before the page is popped, so it is already true when
                // the previous page shows again.
                Methods.SetIsScanning(true);

                Shell.Current.SendBackButtonPressed();
            }
            else
            {
                // When permission is refused, the page stays open with this camera-permission
                // alert, and the user can retry from here.
                await DisplayAlert(AppResources.AlertDefaultTitle, AppResources.AlertCameraPermission, AppResources.AlertDefaultOK);
            }
        }
    }
}
