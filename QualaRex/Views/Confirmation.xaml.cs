/*
 * Shows the outcome of an attendance validation on one page. The constructor loads the XAML
 * controls, then uses the validation result to choose which animation and button are visible and
 * which message appears. A located-and-valid result names the person and stamps the current date
 * and time. Try Again goes back one page, while New Attendance returns to the start of the
 * navigation stack.
 */
using System;
using QualaRex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static QualaRex.Functions.General;
using QualaRex.Functions;
using QualaRex.Resx;

namespace QualaRex.Views
{
    public partial class Confirmation : ContentPage
    {
        public Confirmation( EmployeeAttendanceValidationDetails employeeAttendanceValidationDetails)
        {
            // Must run before the switch, because the named controls are only set once the XAML
            // has been loaded.
            InitializeComponent();
            switch (employeeAttendanceValidationDetails.Result)
            {
                case URNValidationResult.NoWebResponse:
                    WarningAnimation.IsVisible = true;
                    TryAgainButton.IsVisible = true;
                    OKAnimation.IsVisible = false;
                    NewAttendanceButton.IsVisible = false;
                    ConfirmationText.Text = AppResources.WarningNoWebResponse;
                    break;
                case URNValidationResult.NoInternetConnection:
                    WarningAnimation.IsVisible = true;
                    TryAgainButton.IsVisible = true;
                    OKAnimation.IsVisible = false;
                    NewAttendanceButton.IsVisible = false;
                    ConfirmationText.Text = AppResources.WarningNoInternetConnection;
                    break;
                // No visibility is changed here, so the success layout relies on the defaults set
                // in the XAML.
                case URNValidationResult.LocatedAndValid:
                    string checkInOrCheckOut = AppResources.CheckIn;
                    // Only CheckOut shows check-out; any other value shows check-in.
                    if (GlobalVariables.currentCheckInOrCheckOut == (int)GlobalVariables.CheckInOrOut.CheckOut)
                    {
                        checkInOrCheckOut = AppResources.CheckOut;
                    }
                    string date = GetCurrentDate();
                    string time = GetCurrentTime();
                    // Placeholders are filled in this order: 0 is the check-in or check-out label,
                    // 1 the title-cased name, 2 the date and 3 the time.
                    ConfirmationText.Text = string.Format(AppResources.TextAttendanceConfirmation, checkInOrCheckOut, TitleCaseFullText(employeeAttendanceValidationDetails.Name), date, time);
                    break;
                // Both buttons keep their XAML visibility in this case, and the message shown is
                // the try-again button label.
                default:
                    WarningAnimation.IsVisible = true;
                    OKAnimation.IsVisible = false;
                    LogEntry.Create(LoggingEventType.Error, "An Unknown error ocurred" );
                    ConfirmationText.Text = AppResources.ButtonTryAgain;
                    break;
            }
        }
        void TryAgainButtonClicked(object sender, EventArgs args)
        {
            // Uses the shell's back-button handling, as if the device back button were pressed.
            Shell.Current.SendBackButtonPressed();
        }
        async void NewAttendanceButtonClicked(object sender, EventArgs args)
        {
            // The pop is animated and removes this page and any pages between it and the root.
            await Shell.Current.Navigation.PopToRootAsync(true);
        }
    }
}
