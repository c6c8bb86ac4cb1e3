/*
 * Scans QR codes with the camera and turns each detection into navigation. A detection swaps the
 * scan animation for a spinner, decodes the code and processes the employee URN. It then resets
 * the page and pushes the picture-taking page on success or a check-in warning page otherwise.
 * Resetting clears the shared animation flag set before the spin, turns the torch off and sets
 * scanning off.
 */
using System;
using Xamarin.Forms;
using GoogleVisionBarCodeScanner;
using QualaRex.Models;
using QualaRex.Functions;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using QualaRex.Resx;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
namespace QualaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRReader : ContentPage
    {
        public QRReader()
        {
            InitializeComponent();
            // Detection is limited to QR codes.
            Methods.SetSupportBarcodeFormat(BarcodeFormats.QRCode);
            this.On<iOS>().SetUseSafeArea(true);
        }

        private async void CameraView_OnDetected(object sender, OnDetectedEventArg e)
        {
            QRCodeAnimation.IsVisible = false;
            QRCodeSpinner.IsVisible = true;
            Functions.General.animationRepeatCondition = true;
            // Not awaited, so the spin runs while the URN is processed.
            General.AnimateAsync(QRCodeSpinner, AnimationType.Spin);
            EmployeeAttendanceValidationDetails employeeQR = await General.ProcessEmployeeURN(General.QRCodeDecoder(e));
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (employeeQR.Success)
                {
                    // Both branches reset before pushing, so the page is idle when the user
                    // returns.
                    resetQRReader();
                    await Navigation.PushAsync(new EmployeePictureTaker(employeeQR));
                }
                else
                {
                    resetQRReader();
                    await Navigation.PushAsync(new CheckInWarning(employeeQR));
                }
            });
        }
        private void resetQRReader()
        {
            // Toggling only when lit leaves the torch off, since toggling an unlit torch would
            // light it.
            if (Methods.IsTorchOn())
            {
                Methods.ToggleFlashlight();
            }
            QRCodeAnimation.IsVisible = true;
            QRCodeSpinner.IsVisible = false;
            Functions.General.animationRepeatCondition = false;
            Methods.SetIsScanning(false);
        }
        private void LightButtonClicked(object sender, EventArgs args)
        {
            Methods.ToggleFlashlight();

            // The state is read after toggling, so the colour matches the new torch state.
            if (Methods.IsTorchOn())
            {
                TorchOnOffButton.BackgroundColor = new Color(255, 255, 255, 0.7);
            }
            else
            {
                TorchOnOffButton.BackgroundColor = new Color(0, 0, 0, 0.8);
            }
        }
        private async void MoreOptionsButtonClickedAsync(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new MoreOptions());
        }
    }
}
