/*
 * A page that offers two ways to check in: scanning a QR code or typing a URN. The scan button
 * first asks for camera permission and leaves the page by a simulated back press. The check button
 * hides the input, shows a spinning indicator and awaits General.ProcessEmployeeURN. It then
 * restores the input and opens a picture-taking page on success or a warning page otherwise.
 * General.animationRepeatCondition is shared with the spin animation and is set true here and
 * cleared by resetSpinner.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QualaRex.Functions;
using QualaRex.Resx;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration;
using QualaRex.Models;

namespace QualaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreOptions : ContentPage
    {
        public MoreOptions()
        {
            InitializeComponent();
        }

        async void ScanQRButtonClicked(object sender, EventArgs args)
        {
            // A click restores the emphasis color in case the press handler darkened it; both
            // animations start without being awaited, so they run during the permission request.
            ButtonScanQR.TextColor = (Color)Application.Current.Resources["EmphasisColor"];
            General.AnimateAsync(ButtonScanQR, AnimationType.BounceScale);
            General.AnimateAsync(ScanQRIcon, AnimationType.BounceScale);

            // Only a granted permission leaves the page; a refusal keeps the user here with an
            // alert.
            if (await GoogleVisionBarCodeScanner.Methods.AskForRequiredPermission())
            {
                Shell.Current.SendBackButtonPressed();
            }
            else
            {
                await DisplayAlert(AppResources.AlertDefaultTitle, AppResources.AlertCameraPermission, AppResources.AlertDefaultOK);
            }
        }

        void ScanQRButtonPressed(object sender, EventArgs args)
        {
            // The darker color shows while pressed; ScanQRButtonReleased puts the emphasis color
            // back.
            ButtonScanQR.TextColor = (Color)Application.Current.Resources["SuccessDarker"];
        }

        void ScanQRButtonReleased(object sender, EventArgs args)
        {
            ButtonScanQR.TextColor = (Color)Application.Current.Resources["EmphasisColor"];
        }

        async void ButtonCheckCodeClicked(object sender, EventArgs args)
        {
           URNField.IsVisible = false;
           ButtonCheckCode.IsVisible = false;
           URNLabel.IsVisible = false;
           QRCodeSpinner.IsVisible = true;
           // The flag is raised before the spin starts, and resetSpinner lowers it on either
           // outcome.
           General.animationRepeatCondition = true;
           General.AnimateAsync(QRCodeSpinner, AnimationType.Spin);
           EmployeeAttendanceValidationDetails result = await General.ProcessEmployeeURN(URNField.Text);
           // UI changes after the await are marshalled onto the main thread.
           Device.BeginInvokeOnMainThread(async () => {
                URNField.IsVisible = true;
                ButtonCheckCode.IsVisible = true;
                URNLabel.IsVisible = true;
                QRCodeSpinner.IsVisible = false;
                // Both result pages receive the same validation result, so the Success flag alone
                // picks the page.
                if(result.Success == true)
                {
                    resetSpinner();
                    await Navigation.PushAsync(new EmployeePictureTaker(result));
                }else
                {
                    resetSpinner();
                    await Navigation.PushAsync(new CheckInWarning(result));           
                }
           });
        }

        //Resets the Spinner
        void resetSpinner(){
           // Restores the URN input controls and clears the repeat flag raised in
           // ButtonCheckCodeClicked.
           URNField.IsVisible = true;
           ButtonCheckCode.IsVisible = true;
           URNLabel.IsVisible = true;
           QRCodeSpinner.IsVisible = false;
           General.animationRepeatCondition = false;
        }
    }
}
