/*
 * Drives the app through the Phone's text commands, as a user would, and checks the screen text
 * returned, the top page and the app's globals. Each test starts from the fresh state set by
 * AppTest and walks one flow: the check-in and check-out forms, the permission prompts, the QR
 * reader and typed codes, the picture and its sending, the confirmation, the About page, the
 * routes and the item store. Screens are matched by their opening "== Page" line and by the text
 * they contain.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QualaRex.Functions;
using QualaRex.Models;
using QualaRex.Resx;
using QualaRex.Services;
using QualaRex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace QualaRex.Tests
{
    // Each thing a user does with the app, driven through the phone as a user would.
    public class PhoneTests : AppTest
    {
        public PhoneTests(AppFixture app) : base(app)
        {
        }

        [Fact]
        public void StartOpensTheShellOnIndexTitledByItsViewModel()
        {
            var screen = Do("show");

            Assert.StartsWith("== Index: QualaRex", screen);
            Assert.IsType<IndexViewModel>(Top.BindingContext);
            Assert.Equal(new[] { "QualaRex", "About" }, Phone.Shell.Items.Select(i => i.Title));
        }

        [Fact]
        public void CheckInFormSetsTheAttendanceTypeAndBackHidesIt()
        {
            var screen = Do("tap labelRegisterAttendanceCheckInIcon");
            Assert.Contains("picker Choose check-in type: Journal start | Food come back", screen);

            // Picking sets the global attendance type at once: Food come back gives BL and Journal
            // start gives CI.
            Do("pick Food come back");
            Assert.Equal("BL", GlobalVariables.currentAttendanceType);
            Do("pick Journal start");
            Assert.Equal("CI", GlobalVariables.currentAttendanceType);

            screen = Do("tap Back");
            Assert.DoesNotContain("picker", screen);
            Assert.False(Named<Grid>("formCheckInType").IsVisible);
        }

        [Fact]
        public void CheckOutFormSetsTheAttendanceTypeAndBackHidesIt()
        {
            var screen = Do("tap labelRegisterAttendanceCheckOutIcon");
            Assert.Contains("picker Choose check-out type: Journal end | Food start", screen);
            // Opening the check-out form already sets CO, before anything is picked.
            Assert.Equal("CO", GlobalVariables.currentAttendanceType);

            Do("pick Food start");
            Assert.Equal("OL", GlobalVariables.currentAttendanceType);

            Assert.DoesNotContain("picker", Do("tap Back"));
        }

        [Fact]
        public void NextExplainsAndAsksCameraThenLocationThenOpensTheReader()
        {
            // With no permission status set, Next first shows an alert explaining the camera, then
            // one for location; the stub grants each request because no answer is set.
            var screen = Do("tap labelRegisterAttendanceCheckInIcon", "tap Next");
            Assert.Contains("alert: " + AppResources.AlertCameraPermissionTitle, screen);
            screen = Do("answer Continue");
            Assert.Contains("alert: " + AppResources.AlertLocationPermissionTitle, screen);

            Assert.StartsWith("== QRReader", Do("answer Continue"));
        }

        [Fact]
        public void ARefusalAfterAnEarlierAnswerOffersTheSettings()
        {
            // Both status and answer are Denied: the user refused before and refuses again, and
            // the alert then offers the app settings.
            DeviceState.Statuses[typeof(Permissions.Camera)] = PermissionStatus.Denied;
            DeviceState.Answers[typeof(Permissions.Camera)] = PermissionStatus.Denied;

            var screen = Do("tap labelRegisterAttendanceCheckInIcon", "tap Next");
            Assert.Contains($"alert: {AppResources.AlertCameraDeniedTitle}", screen);

            screen = Do("answer " + AppResources.AlertPermissionsChangeOnSettings);
            Assert.StartsWith("phone opened: app settings", screen);
            // The phone's "opened" line comes first, then the screen, which is still Index.
            Assert.StartsWith("== Index", screen.Split('\n')[1]);
        }

        [Fact]
        public void ScanningAnEmployeeAtTheBranchOpensThePicturePage()
        {
            OpenReader();

            Assert.Contains("camera (torch on)", Do("tap TorchOnOffButton"));
            Assert.DoesNotContain("torch on", Do("tap TorchOnOffButton"));
            // A code128 barcode of the same URN isn't picked up; only the QR scan goes on.
            Assert.Equal("the camera detects nothing", Do("scan A100200 code128").Split('\n')[0]);

            var screen = Do("scan A100200");
            Assert.StartsWith("== EmployeePictureTaker", screen);
            Assert.Contains("Employee: Maria Jose", screen);
        }

        [Fact]
        public void MoreOptionsChecksATypedCodeAndItsScanButtonReturnsToTheReader()
        {
            OpenReader();
            Assert.StartsWith("== MoreOptions", Do("tap More options"));

            Assert.StartsWith("== EmployeePictureTaker", Do("type A100200", "tap ButtonCheckCode"));
            // back returns to More options, where an unknown typed code leads to the warning page.
            Assert.StartsWith("== CheckInWarning", Do("back", "type NOBODY", "tap ButtonCheckCode"));
            Assert.StartsWith("== QRReader", Do("back", "tap ScanQRIcon"));
        }

        [Fact]
        public void TryAgainOnTheWarningTurnsScanningBackOn()
        {
            OpenReader();
            var screen = Do("scan NOBODY");
            Assert.StartsWith("== CheckInWarning", screen);
            Assert.Contains(AppResources.WarningInvalidURN, screen);

            Assert.StartsWith("== QRReader", Do("tap Try again"));
            Assert.StartsWith("== EmployeePictureTaker", Do("scan A100200"));
            // A successful scan turns scanning off, and going back from the picture page doesn't
            // turn it on again.
            Assert.Equal("the camera detects nothing", Do("back", "scan A100200").Split('\n')[0]);
        }

        [Fact]
        public void ThePictureIsShownAtATenthAndSentWithTheAttendance()
        {
            OpenReader("Food come back");
            // A 3000x4000 photo is shown at a tenth, 300x400, and the picture sent decodes 400
            // pixels high.
            DeviceState.PhotoPath = Photo(3000, 4000);

            var screen = Do("scan A100200", "tap Take picture");
            Assert.Contains("image: picture 300x400", screen);

            Assert.StartsWith("== Confirmation", Do("tap Next"));
            // The store is read as lines of JSON, and the last line is taken as the attendance
            // this test sent.
            var stored = Newtonsoft.Json.Linq.JObject.Parse(Store.Split('\n', StringSplitOptions.RemoveEmptyEntries).Last());
            Assert.Equal("A100200", (string)stored["URN"]);
            Assert.Equal("BL", (string)stored["AttendanceType"]);
            Assert.Equal("P", (string)stored["ValidationType"]);
            // The coordinates sent are the GPS position OpenReader set at the branch.
            Assert.Equal(BranchLatitude, (double)stored["CurrentLatitude"]);
            Assert.Equal(BranchLongitude, (double)stored["CurrentLongitude"]);
            var picture = Convert.FromBase64String((string)stored["ValidationFile"]);
            Assert.Equal(400, Android.Graphics.BitmapFactory.DecodeByteArray(picture, 0, picture.Length).Height);
        }

        [Fact]
        public void ConfirmationNamesTheAttendanceAndNewAttendanceReturnsToTheStart()
        {
            OpenReader();
            DeviceState.PhotoPath = Photo(100, 100);

            var screen = Do("scan A100200", "tap Take picture", "tap Next");
            var text = string.Format(AppResources.TextAttendanceConfirmation, "Check in", "Maria Jose", General.GetCurrentDate(), "TIME");
            // The time isn't fixed, so the TIME slot is matched as any two-digit hours and
            // minutes.
            Assert.Matches(Regex.Escape(text).Replace("TIME", @"\d\d:\d\d"), screen);

            screen = Do("tap " + AppResources.RegisterNewAttendance);
            Assert.StartsWith("== Index", screen);
            // New attendance also empties the modal stack, leaving only the shell.
            Assert.Empty(Phone.Shell.Navigation.ModalStack);
        }

        [Fact]
        public void AboutOpensTheBrowserAndAlertsWhenItFails()
        {
            var screen = Do("menu About");
            Assert.Contains("QualaRex v1.0", screen);

            Assert.StartsWith("phone opened: browser https://apps.vendor.example/Account/Register", Do("tap " + AppResources.ButtonCreateAccount));
            Assert.StartsWith("phone opened: browser https://vendor.example/help-and-support/hr-software", Do("tap " + AppResources.ButtonOnlineHelp));

            // After browser none the help link gives an alert, and no exception reaches the UI
            // loop's errors.
            screen = Do("browser none", "tap " + AppResources.ButtonOnlineHelp);
            Assert.Contains($"alert: {AppResources.AlertHelpTitle}: {AppResources.WarningHelp}", screen);
            Assert.Empty(Phone.Loop.Errors);
        }

        [Fact]
        public void RoutesOpenItemDetailWithThePlaceholderItemAndAPlainPage()
        {
            var screen = Do("goto itemdetailpage");
            Assert.StartsWith("== ItemDetail", screen);
            Assert.Contains("Item name", screen);
            Assert.Contains("This is an item description.", screen);

            Assert.StartsWith("== Page:", Do("back", "goto newitempage"));
        }

        [Fact]
        public async Task TheRegisteredDataStoreAddsUpdatesGetsAndDeletes()
        {
            var store = DependencyService.Get<IDataStore<Item>>();
            // The app has MockDataStore registered with DependencyService as the item store.
            Assert.IsType<MockDataStore>(store);

            var item = new Item { Id = "new", Text = "New item" };
            Assert.True(await store.AddItemAsync(item));
            // The store hands back the very object it was given, and an update replaces it by Id.
            Assert.Same(item, await store.GetItemAsync("new"));
            var changed = new Item { Id = "new", Text = "Changed" };
            await store.UpdateItemAsync(changed);
            Assert.Same(changed, await store.GetItemAsync("new"));
            await store.DeleteItemAsync("new");
            // After deletion a get gives null rather than throwing.
            Assert.Null(await store.GetItemAsync("new"));
        }
    }
}
