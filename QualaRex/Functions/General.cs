using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Text.RegularExpressions;
using System.Linq;
using QualaRex.Models;
using Lottie.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using QualaRex.Resx;
using System.Net.Http.Json;
using System.Text;
using GoogleVisionBarCodeScanner;

namespace QualaRex.Functions
    {
    public class General
        {
        public static bool animationRepeatCondition;

        /// <summary>
        /// Awaits each step in turn, so the returned task completes only when the whole animation
        /// has finished. The sender must be a View or the cast throws.
        /// </summary>
        public static async Task<bool> AnimateAsync(Object sender, AnimationType animationType)
            {
            View view = (View)sender;
            switch (animationType)
                {
                case AnimationType.FadeIn:
                    return await view.FadeTo(1, 250, null);
                case AnimationType.FadeOut:
                    return await view.FadeTo(0, 250, null);
                case AnimationType.FadeInUp:
                    // Start 50 units below the resting place so the fade-in also slides up into
                    // position.
                    view.TranslationY = 50;
                    await view.FadeTo(1, 250, null);
                    await view.TranslateTo(0, 0, 250, Easing.CubicOut);
                    return true;
                case AnimationType.FadeOutUp:
                    await view.FadeTo(0, 250, null);
                    await view.TranslateTo(0, -50, 250, Easing.CubicIn);
                    // Reset the offset after the fade so the hidden view sits back at its resting
                    // place for the next show.
                    view.TranslationY = 0;
                    return true;
                case AnimationType.FadeInDown:
                    view.TranslationY = -50;
                    await view.FadeTo(1, 250, null);
                    await view.TranslateTo(0, 0, 250, Easing.CubicOut);
                    return true;
                case AnimationType.FadeOutDown:
                    await view.FadeTo(0, 250, null);
                    await view.TranslateTo(0, 50, 250, Easing.CubicIn);
                    view.TranslationY = 0;
                    return true;
                case AnimationType.BounceScale:
                    await view.ScaleTo(1.05, 50, Easing.CubicOut);
                    await view.ScaleTo(1, 50, Easing.CubicIn);
                    return true;
                case AnimationType.Spin:
                    // Spin keeps running while animationRepeatCondition stays true; set it false
                    // from elsewhere to end the loop after the current turn.
                    view.Rotation = 0;
                    while (animationRepeatCondition)
                        {
                        // RotateTo leaves Rotation at 360, so it is reset to 0 or later turns
                        // would not move.
                        if (view.Rotation >= 360)
                            view.Rotation = 0;
                        await view.RotateTo(360, 2000, Easing.SinInOut);
                        }

                    return true;
                default:
                    return false;
                }
            }

        /// <summary>
        /// Starts the animations without awaiting them, so for the slide and spin cases the
        /// returned task completes at once, before anything has moved.
        /// </summary>
        public static Task<bool> Animate(object sender, AnimationType animationType)
            {
            View view = (View)sender;
            switch (animationType)
                {
                case AnimationType.FadeIn:
                    return view.FadeTo(1, 250, null);
                case AnimationType.FadeOut:
                    return view.FadeTo(0, 250, null);
                case AnimationType.FadeInUp:
                    view.TranslationY = 50;
                    view.FadeTo(1, 250, null);
                    view.TranslateTo(0, 0, 250, Easing.CubicOut);
                    return Task.FromResult(true);
                case AnimationType.FadeOutUp:
                    view.FadeTo(0, 250, null);
                    // The offset is reset once the translation has ended, so the hidden view sits
                    // back at its resting place for the next show.
                    view.TranslateTo(0, -50, 250, Easing.CubicIn).ContinueWith(t => view.TranslationY = 0, TaskScheduler.FromCurrentSynchronizationContext());
                    return Task.FromResult(true);
                case AnimationType.FadeInDown:
                    view.TranslationY = -50;
                    view.FadeTo(1, 250, null);
                    view.TranslateTo(0, 0, 250, Easing.CubicOut);
                    return Task.FromResult(true);
                case AnimationType.FadeOutDown:
                    view.FadeTo(0, 250, null);
                    view.TranslateTo(0, 50, 250, Easing.CubicIn).ContinueWith(t => view.TranslationY = 0, TaskScheduler.FromCurrentSynchronizationContext());
                    return Task.FromResult(true);
                case AnimationType.Spin:
                    // The loop is posted to the UI thread and awaits each turn, so it yields and
                    // clearing animationRepeatCondition ends it.
                    Device.BeginInvokeOnMainThread(async () =>
                        {
                        while (animationRepeatCondition)
                            {
                            if (view.Rotation >= 360)
                                view.Rotation = 0;
                            await view.RotateTo(360, 1000, Easing.SinInOut);
                            }
                        });

                    return Task.FromResult(true);
                default:
                    return Task.FromResult(false);
                }
            }

        public static string GetCurrentLanguage()
            {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            }

        public static string GetCurrentRegion()
            {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }

        public static string GetCurrentDate()
            {
            // Example: the 5th of March 2024 formats as "05-Mar-24" under an English culture; the
            // month name follows the current culture.
            return DateTime.Now.ToString("dd-MMM-yy");
            }

        public static string GetCurrentTime()
            {
            return DateTime.Now.ToString("HH:mm");
            }

        /// <summary>
        /// Joins the UI language with the device region, for example "en" and "US" give "en-US".
        /// </summary>
        public static string GetCurrentLanguageAndRegion()
            {
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            var region = RegionInfo.CurrentRegion.TwoLetterISORegionName;

            return language + "-" + region;
            }

        public static CultureInfo GetCurrentCultureInfo()
            {
            // CreateSpecificCulture receives the combined language and region, so a mixed pair
            // such as a Spanish UI with a US region produces "es-US".
            return CultureInfo.CreateSpecificCulture(GetCurrentLanguageAndRegion());
            }

        /// <summary>
        /// Only "Camera" and "Location" are recognised; any other string returns false without
        /// prompting.
        /// </summary>
        public static async Task<Boolean> CheckForPermissionAsync(String permissionType)
            {
            switch (permissionType)
                {
                case "Camera":
                    {
                        PermissionStatus currentPermission = await Permissions.CheckStatusAsync<Permissions.Camera>();
                        // On the first request an explanation is shown before the system prompt
                        // appears.
                        if (currentPermission == PermissionStatus.Unknown)
                            await Application.Current.MainPage.DisplayAlert(AppResources.AlertCameraPermissionTitle, AppResources.AlertCameraPermission, AppResources.AlertPermissionsContinue);
                        PermissionStatus status = await Permissions.RequestAsync<Permissions.Camera>();
                        if (status == PermissionStatus.Granted)
                            return true;
                        else if (status == PermissionStatus.Denied && currentPermission != PermissionStatus.Unknown)
                            {
                            var answer = await DependencyService.Get<IAlertService>().Display(AppResources.AlertCameraDeniedTitle, AppResources.AlertCameraDenied, AppResources.AlertPermissionsChangeOnSettings, AppResources.AlertPermissionsCancelByNow);
                            if (answer == AppResources.AlertPermissionsChangeOnSettings)
                                DependencyService.Get<ISettingsService>().OpenAppSettings();
                            }
                        return false;
                    }
                case "Location":
                    {
                        PermissionStatus currentPermission = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                        if (currentPermission == PermissionStatus.Unknown)
                            await Application.Current.MainPage.DisplayAlert(AppResources.AlertLocationPermissionTitle, AppResources.AlertLocationPermission, AppResources.AlertPermissionsContinue);
                        PermissionStatus status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                        if (status == PermissionStatus.Granted)
                            return true;
                        else if (status == PermissionStatus.Denied && currentPermission != PermissionStatus.Unknown)
                            {
                            var answer = await DependencyService.Get<IAlertService>().Display(AppResources.AlertLocationDeniedTitle, AppResources.AlertLocationDenied, AppResources.AlertPermissionsChangeOnSettings, AppResources.AlertPermissionsCancelByNow);
                            if (answer == AppResources.AlertPermissionsChangeOnSettings)
                                DependencyService.Get<ISettingsService>().OpenAppSettings();
                            }

                        return false;
                    }
                default:
                    {
                        return false;
                    }
                }
            }

        /// <summary>
        /// A null fullText throws. With takeDotsIntoAccount false the text is not lowered first,
        /// and an empty string throws on index 0.
        /// </summary>
        public static String SentenceCase(String fullText, Boolean takeDotsIntoAccount = true)
            {
            String tempFullText = fullText.ToLower();
            String sentenceCaseFullText = "";
            if (takeDotsIntoAccount)
                {
                // Uppercases the first letter of the text and the character after each period and
                // whitespace; only ASCII a-z is matched at the start.
                Regex regExp = new Regex("(^[a-z])|\\.\\s+(.)", RegexOptions.ExplicitCapture);
                sentenceCaseFullText = regExp.Replace(tempFullText, s => s.Value.ToUpper());
                }
            else
                {
                sentenceCaseFullText = Char.ToUpper(fullText[0]) + fullText.Substring(1);
                }

            return sentenceCaseFullText;
            }
        public static String TitleCase(String text)
            {
            // Only the first word is kept. "john smith" becomes "John".
            string word = new string((text.TakeWhile(c => c != ' ')).ToArray());
            TextInfo textInfo = GetCurrentCultureInfo().TextInfo;
            return textInfo.ToTitleCase(textInfo.ToLower(word));
            }
        public static String TitleCaseFullText(String fullText)
            {
            TextInfo textInfo = GetCurrentCultureInfo().TextInfo;
            return textInfo.ToTitleCase(textInfo.ToLower(fullText));
            }
        public static Boolean HasInternetConnection()
            {
            // Make sure current network has an active connection Internet
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return true;

            return false;
            }

        /// <summary>
        /// Every failure returns the location (0, 0) with a reason code, so callers must check
        /// Result before using the coordinates.
        /// </summary>
        public static async Task<DeviceLocationDetails> GetCurrentLocation()
            {
            DeviceLocationDetails locationDetails = new DeviceLocationDetails();
            Xamarin.Essentials.Location errorLocation = new Xamarin.Essentials.Location();
            errorLocation.Latitude = 0;
            errorLocation.Longitude = 0;

            try
                {
                // The timeout is one second, so a slow fix falls through to the null path and
                // comes back as DeviceLocationNotDefined.
                var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(1));
                Xamarin.Essentials.Location location = await Geolocation.GetLocationAsync(request);
                if (location != null)
                    {
                    // Mocked positions are rejected so the branch distance check cannot be faked.
                    if (location.IsFromMockProvider)
                        {
                        locationDetails.location = errorLocation;
                        locationDetails.Result = URNValidationResult.DeviceLocationMocked;
                        return locationDetails;
                        }

                    locationDetails.location = location;
                    locationDetails.Result = URNValidationResult.LocatedAndValid;
                    return locationDetails;
                    }
                }
            catch (FeatureNotSupportedException)
                {
                locationDetails.location = errorLocation;
                locationDetails.Result = URNValidationResult.DeviceLocationNotSupported;
                return locationDetails;
                }
            catch (FeatureNotEnabledException)
                {
                locationDetails.location = errorLocation;
                locationDetails.Result = URNValidationResult.DeviceLocationNotEnabled;
                return locationDetails;
                }
            catch (PermissionException)
                {
                locationDetails.location = errorLocation;
                locationDetails.Result = URNValidationResult.DeviceLocationPermissionDenied;
                return locationDetails;
                }
            catch (Exception)
                {
                locationDetails.location = errorLocation;
                locationDetails.Result = URNValidationResult.DeviceLocationNotDefined;
                return locationDetails;
                }

            locationDetails.location = errorLocation;
                locationDetails.Result = URNValidationResult.DeviceLocationNotDefined;
                return locationDetails;
            }

        public static String QRCodeDecoder(OnDetectedEventArg e)
            {
                // Uses only the first detected code; an empty result list throws.
                return e.BarcodeResults[0].DisplayValue;
            }

        /// <summary>
        /// Order matters: the device location is checked first, the service validates the URN next,
        /// and the branch distance is compared last.
        /// </summary>
        public static async Task<EmployeeAttendanceValidationDetails> ProcessEmployeeURN(String URN)
            {
                DeviceLocationDetails currentLocation = await GetCurrentLocation();
                EmployeeAttendanceValidationDetails employeeAttendanceValidationDetails = new EmployeeAttendanceValidationDetails();
                employeeAttendanceValidationDetails.Result = currentLocation.Result;
                switch (employeeAttendanceValidationDetails.Result)
                    {
                    case URNValidationResult.DeviceLocationNotDefined:
                    case URNValidationResult.DeviceLocationMocked:
                    case URNValidationResult.DeviceLocationNotSupported:
                    case URNValidationResult.DeviceLocationNotEnabled:
                    case URNValidationResult.DeviceLocationPermissionDenied:
                        employeeAttendanceValidationDetails.Success = false;
                        return employeeAttendanceValidationDetails;
                    }

                if (HasInternetConnection ())
                    {
                    String URI = GlobalVariables.attendanceServiceUrl + "employeeAttendanceValidationDetails/" + URN;
                    using var httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Add("APIKey", "YOUR_API_KEY");
                    httpClient.Timeout = TimeSpan.FromSeconds(10);
                    try
                        {
                        // This replaces the local object, so the Result now comes from the server
                        // response and Success is whatever the service sent.
                        employeeAttendanceValidationDetails = await httpClient.GetFromJsonAsync<EmployeeAttendanceValidationDetails>(URI);
                        switch (employeeAttendanceValidationDetails.ResponseCode)
                        {
                            case "NOTACTIVEEMPLOYEE":
                                employeeAttendanceValidationDetails.Success = false;
                                employeeAttendanceValidationDetails.Result = URNValidationResult.EmployeeNotActive;
                                return employeeAttendanceValidationDetails;
                            case "BRANCHINACTIVE":
                                employeeAttendanceValidationDetails.Success = false;
                                employeeAttendanceValidationDetails.Result = URNValidationResult.BranchInactive;
                                return employeeAttendanceValidationDetails;
                            case "BRANCHLOCATIONUNDEFINED":
                                employeeAttendanceValidationDetails.Success = false;
                                employeeAttendanceValidationDetails.Result = URNValidationResult.BranchLocationUndefined;
                                return employeeAttendanceValidationDetails;
                            case "INVALIDURN":
                                employeeAttendanceValidationDetails.Success = false;
                                employeeAttendanceValidationDetails.Result = URNValidationResult.InvalidURN;
                                return employeeAttendanceValidationDetails;
                        }

                    }
                    catch (Exception)
                        {
                            // Logs and returns NoWebResponse on any failure, including a timeout,
                            // a non-success status or bad JSON.
                            await General.LogEntry.CreateAsync(LoggingEventType.Error, "No web response Exception");
                            employeeAttendanceValidationDetails.Result = URNValidationResult.NoWebResponse;
                            return employeeAttendanceValidationDetails;
                        }
                    }
                else
                    {
                        await General.LogEntry.CreateAsync(LoggingEventType.Error, "Has no Internet Connection");
                        employeeAttendanceValidationDetails.Result = URNValidationResult.NoInternetConnection;
                    return employeeAttendanceValidationDetails;
                    }

                 employeeAttendanceValidationDetails.AttendanceType = GlobalVariables.currentAttendanceType;
                 employeeAttendanceValidationDetails.ValidationType = GlobalVariables.currentValidationType;
                 employeeAttendanceValidationDetails.CurrentLatitude = currentLocation.location.Latitude;
                 employeeAttendanceValidationDetails.CurrentLongitude = currentLocation.location.Longitude;
                // The service gives the allowed radius in metres; CalculateDistance returns
                // kilometres, for example 150 becomes 0.15.
                double attendanceLocationAccuracySettingInKilometers = employeeAttendanceValidationDetails.AttendanceLocationAccuracySetting / 1000d;
                if (employeeAttendanceValidationDetails.Result != URNValidationResult.NoInternetConnection
                   && employeeAttendanceValidationDetails.Result != URNValidationResult.NoWebResponse
                   )
                     {
                            double branchLatitude = employeeAttendanceValidationDetails.BranchLatitude;
                            double branchLongitude = employeeAttendanceValidationDetails.BranchLongitude;
                            Xamarin.Essentials.Location branchLocation = new Xamarin.Essentials.Location (branchLatitude, branchLongitude);
                            Xamarin.Essentials.Location deviceLocation = new Xamarin.Essentials.Location(currentLocation.location.Latitude, currentLocation.location.Longitude);
                            double distanceInKilometers = Xamarin.Essentials.Location.CalculateDistance(branchLocation, deviceLocation, DistanceUnits.Kilometers);
                            // The demo URN skips the distance check, so it can be recorded from
                            // any place.
                            if (   GlobalVariables.demoEmployeeURN != URN
                                && distanceInKilometers > attendanceLocationAccuracySettingInKilometers)
                                {
                                employeeAttendanceValidationDetails.Success = false;
                                employeeAttendanceValidationDetails.Result = URNValidationResult.EmployeeNotInBranch;
                                }

                      }

                employeeAttendanceValidationDetails.URN = URN;
                return employeeAttendanceValidationDetails;
            }

        /// <summary>
        /// Network failures and an error status of the POST are turned into NoWebResponse.
        /// </summary>
        public static async Task<EmployeeAttendanceValidationDetails> RegisterAttendance(EmployeeAttendanceValidationDetails employeeAttendanceValidationDetails)
            {
            if (HasInternetConnection ())
                {
                var URI = GlobalVariables.attendanceServiceUrl + "RegisterAttendance";
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("APIKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.Timeout = TimeSpan.FromSeconds(10);

                var jsonObject = Newtonsoft.Json.JsonConvert.SerializeObject(employeeAttendanceValidationDetails);
                var content = new StringContent(jsonObject, System.Text.Encoding.UTF8, "application/json");
                try
                    {
                    HttpResponseMessage httpResponse = await httpClient.PostAsync(URI, content);
                    httpResponse.EnsureSuccessStatusCode();
                    }
                catch
                    {
                            await General.LogEntry.CreateAsync(LoggingEventType.Error, "No web response Exception");
                            employeeAttendanceValidationDetails.Result = URNValidationResult.NoWebResponse;
                            return employeeAttendanceValidationDetails;
                    }
                }
            else
                {
                        await General.LogEntry.CreateAsync(LoggingEventType.Error, "Has no Internet Connection");
                        employeeAttendanceValidationDetails.Result = URNValidationResult.NoInternetConnection;
                        return employeeAttendanceValidationDetails;
                    }

            return employeeAttendanceValidationDetails;
            }

        public static byte[] ResizeImage(Stream stream)
            {
            byte[] imageData;
            using (var memoryStream = new MemoryStream())
                {
                stream.CopyTo(memoryStream);
                imageData = memoryStream.ToArray();
                }

            return ImageResizer.ResizeImage(imageData);
        }

        public class ImageResizer
            {
            public byte[] ResizeImage(Stream stream)
                {
                byte[] imageData;
                using (var memoryStream = new MemoryStream())
                    {
                    stream.CopyTo(memoryStream);
                    imageData = memoryStream.ToArray();
                    }

                return ResizeImage(imageData);
                }

            public static byte[] ResizeImage(byte[] imageData)
                {
#if __IOS__
                if (Device.RuntimePlatform == "iOS")
                    {
                    return ResizeImageIOS(imageData);
                    }
                else return ResizeImageAndroid(imageData);
#else
                return ResizeImageAndroid(imageData);
#endif
                }

#if __IOS__

            /// <summary>
            /// Scales both sides to 12%, for example 3000x4000 becomes 360x480. The output is
            /// tagged as rotated right.
            /// </summary>
            public static byte[] ResizeImageIOS(byte[] imageData)
                {
                UIKit.UIImage originalImage = ImageFromByteArray(imageData);
                UIKit.UIImageOrientation orientation = UIKit.UIImageOrientation.Right;

                //create a 12% version of the image
                nfloat width = originalImage.Size.Width;
                nfloat height = originalImage.Size.Height;
                double resizedWidth = (double)width * 0.12;
                double resizedHeight = (double)height * 0.12;
                using (var context = new CoreGraphics.CGBitmapContext(IntPtr.Zero,
                    (int)resizedWidth, (int)resizedHeight, 8, 4 * (int)resizedWidth,
                    CoreGraphics.CGColorSpace.CreateDeviceRGB(),
                    CoreGraphics.CGImageAlphaInfo.PremultipliedFirst))
                    {
                    context.DrawImage(new CoreGraphics.CGRect(0, 0, resizedWidth, resizedHeight), originalImage.CGImage);
                    UIKit.UIImage resizedImage = UIKit.UIImage.FromImage(context.ToImage(), 0, orientation);

                    return resizedImage.AsJPEG().ToArray();
                    }
                }

            public static UIKit.UIImage ImageFromByteArray(byte[] data)
                {
                if (data == null)
                    {
                    return null;
                    }

                UIKit.UIImage image;
                try
                    {
                    image = new UIKit.UIImage(Foundation.NSData.FromArray(data));
                    }
                catch (Exception e)
                    {
                    Console.WriteLine("Image load failed: " + e.Message);
                    return null;
                    }

                return image;
                }
#endif

            /// <summary>
            /// Scales both sides to 10%, for example 3000x4000 becomes 300x400, and then writes a
            /// JPEG at quality 100.
            /// </summary>
            public static byte[] ResizeImageAndroid(byte[] imageData)
                {
                // Load the bitmap
                using Android.Graphics.Bitmap originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
                int width = originalImage.Width;
                int height = originalImage.Height;
                double resizedWidth = width * 0.1;
                double resizedHeight = height * 0.1;
                using Android.Graphics.Bitmap resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (int)resizedWidth, (int)resizedHeight, false);
                using (MemoryStream ms = new MemoryStream())
                    {
                    resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, ms);
                    return ms.ToArray();
                    }
                }
            }
        /// <summary>
        /// Logging APIs.
        /// </summary>
        public class LogEntry
            {
            /// <summary>
            /// Asynchronously creates a Log Entry.
            /// </summary>
            /// <param name="severity">The severity level.</param>
            /// <param name="message">Message to be logged.</param>
            public static async Task CreateAsync(LoggingEventType severity, string message)
                {
                // A null or empty message throws, and nothing is stored yet.
                if (message == null)
                    {
                    throw new ArgumentNullException("message");
                    }
                if (message == string.Empty)
                    {
                    throw new ArgumentException("empty", "message");
                    }

                await Task.FromResult(0);
                }

            /// <summary>
            /// Creates a Log Entry.
            /// </summary>
            /// <param name="severity">The severity level.</param>
            /// <param name="message">Message to be logged.</param>
            public static Task Create(LoggingEventType severity, string message)
                {
                if (message == null)
                    {
                    throw new ArgumentNullException("message");
                    }
                if (message == string.Empty)
                    {
                    throw new ArgumentException("empty", "message");
                    }

                return Task.FromResult(0);
                }
            }
        }
    }
