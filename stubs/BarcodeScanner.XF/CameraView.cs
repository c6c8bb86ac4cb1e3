// Stand-in for BarcodeScanner.XF (namespace GoogleVisionBarCodeScanner), the camera barcode scanner,
// which is not served here. The camera is the host: it presents a code to the CameraView on screen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GoogleVisionBarCodeScanner
{
    [Flags]
    public enum BarcodeFormats { QRCode = 1, Code128 = 2 }

    public class BarcodeResult
    {
        public string DisplayValue { get; set; }
        public BarcodeFormats BarcodeFormat { get; set; }
    }

    public class OnDetectedEventArg : EventArgs
    {
        public List<BarcodeResult> BarcodeResults { get; set; }
    }

    public static class Methods
    {
        static BarcodeFormats supportedFormats = BarcodeFormats.QRCode | BarcodeFormats.Code128;
        internal static bool isScanning;
        internal static bool torchOn;

        public static void SetSupportBarcodeFormat(BarcodeFormats barcodeFormats) => supportedFormats = barcodeFormats;

        internal static bool Supports(BarcodeFormats format) => (supportedFormats & format) != 0;

        public static async Task<bool> AskForRequiredPermission()
        {
            if (await Permissions.CheckStatusAsync<Permissions.Camera>() == PermissionStatus.Granted)
                return true;
            return await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Granted;
        }

        public static void SetIsScanning(bool isScanning) => Methods.isScanning = isScanning;

        public static bool IsTorchOn() => torchOn;

        /// <summary>
        /// This only flips a flag that IsTorchOn reports and switches no light, unlike the library,
        /// which turns the device flashlight on or off.
        /// </summary>
        public static void ToggleFlashlight() => torchOn = !torchOn;
    }

    public class CameraView : View
    {
        public static readonly BindableProperty DefaultTorchOnProperty =
            BindableProperty.Create(nameof(DefaultTorchOn), typeof(bool), typeof(CameraView), false);
        public static readonly BindableProperty VibrationOnDetectedProperty =
            BindableProperty.Create(nameof(VibrationOnDetected), typeof(bool), typeof(CameraView), true);
        public static readonly BindableProperty AutoStartScanningProperty =
            BindableProperty.Create(nameof(AutoStartScanning), typeof(bool), typeof(CameraView), true);
        public static readonly BindableProperty RequestedFPSProperty =
            BindableProperty.Create(nameof(RequestedFPS), typeof(float), typeof(CameraView), 30f);
        public static readonly BindableProperty ScanIntervalProperty =
            BindableProperty.Create(nameof(ScanInterval), typeof(int), typeof(CameraView), 500);

        public bool DefaultTorchOn { get => (bool)GetValue(DefaultTorchOnProperty); set => SetValue(DefaultTorchOnProperty, value); }
        /// <summary>
        /// VibrationOnDetected, RequestedFPS and ScanInterval are stored, but nothing in this stub
        /// reads them: there is no vibration, frame rate or pause between scans, which the library
        /// applies to its camera.
        /// </summary>
        public bool VibrationOnDetected { get => (bool)GetValue(VibrationOnDetectedProperty); set => SetValue(VibrationOnDetectedProperty, value); }
        public bool AutoStartScanning { get => (bool)GetValue(AutoStartScanningProperty); set => SetValue(AutoStartScanningProperty, value); }
        public float RequestedFPS { get => (float)GetValue(RequestedFPSProperty); set => SetValue(RequestedFPSProperty, value); }
        public int ScanInterval { get => (int)GetValue(ScanIntervalProperty); set => SetValue(ScanIntervalProperty, value); }

        public event EventHandler<OnDetectedEventArg> OnDetected;

        // The camera starts when the view is placed on its page.
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null)
                return;
            Methods.torchOn = DefaultTorchOn;
            if (AutoStartScanning)
                Methods.SetIsScanning(true);
        }

        // The host holds a code in front of the camera; true when the view raised OnDetected for it.
        public bool Present(string text, BarcodeFormats format)
        {
            if (!Methods.isScanning || !Methods.Supports(format))
                return false;
            var args = new OnDetectedEventArg { BarcodeResults = new List<BarcodeResult> { new BarcodeResult { DisplayValue = text, BarcodeFormat = format } } };
            Device.BeginInvokeOnMainThread(() => OnDetected?.Invoke(this, args));
            return true;
        }
    }
}
