/*
 * Tests of the app's rules, called straight through its functions and pages instead of through the
 * phone's commands. The constructor grants location and places the phone at the branch, so each
 * test changes only what it checks. They cover how ProcessEmployeeURN and RegisterAttendance turn
 * service answers, location and network failures into URNValidationResult, the branch radius, the
 * texts the warning and confirmation pages show, the case functions and the log entry's argument
 * checks. Pages are built inside Phone.Loop.Invoke, on the UI thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Lottie.Forms;
using QualaRex.Functions;
using QualaRex.Models;
using QualaRex.Resx;
using QualaRex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace QualaRex.Tests
{
    // The rules the app's work rests on: validation, warnings, confirmation, text and logging.
    public class RuleTests : AppTest
    {
        public RuleTests(AppFixture app) : base(app)
        {
            Grant(typeof(Permissions.LocationWhenInUse));
            At(BranchLatitude, BranchLongitude);
        }

        [Theory]
        [InlineData("NOBODY", URNValidationResult.InvalidURN)]
        [InlineData("B200300", URNValidationResult.EmployeeNotActive)]
        [InlineData("C300400", URNValidationResult.BranchInactive)]
        [InlineData("D400500", URNValidationResult.BranchLocationUndefined)]
        public async Task EachResponseCodeOfTheServiceFailsWithItsResult(string urn, URNValidationResult expected)
        {
            // Each of these URNs gets a different failing answer from the test service, and each
            // answer maps to its own result.
            var details = await General.ProcessEmployeeURN(urn);

            Assert.False(details.Success);
            Assert.Equal(expected, details.Result);
        }

        [Theory]
        [InlineData(GpsState.Mocked, true, URNValidationResult.DeviceLocationMocked)]
        [InlineData(GpsState.Off, true, URNValidationResult.DeviceLocationNotEnabled)]
        [InlineData(GpsState.NoFix, true, URNValidationResult.DeviceLocationNotDefined)]
        [InlineData(GpsState.Position, false, URNValidationResult.DeviceLocationPermissionDenied)]
        public async Task EachLocationFailureStopsBeforeTheService(GpsState gps, bool permitted, URNValidationResult expected)
        {
            // The first three cases keep the permission and break the GPS; the last has a position
            // but a denied permission.
            DeviceState.Gps = gps;
            if (!permitted)
                DeviceState.Statuses[typeof(Permissions.LocationWhenInUse)] = PermissionStatus.Denied;

            var details = await General.ProcessEmployeeURN("A100200");

            Assert.False(details.Success);
            Assert.Equal(expected, details.Result);
            // The call stops before the service, so no name is filled in.
            Assert.Null(details.Name);
        }

        [Fact]
        public async Task WithoutInternetOrServiceBothCallsSaySo()
        {
            // With no network both calls give NoInternetConnection without reaching the service.
            DeviceState.Network = NetworkAccess.None;
            Assert.Equal(URNValidationResult.NoInternetConnection, (await General.ProcessEmployeeURN("A100200")).Result);
            Assert.Equal(URNValidationResult.NoInternetConnection, (await General.RegisterAttendance(new EmployeeAttendanceValidationDetails())).Result);

            DeviceState.Network = NetworkAccess.Internet;
            // The running service's address with an extra unknown segment gives NoWebResponse.
            GlobalVariables.attendanceServiceUrl = app.ServiceUrl + "unknown/";
            Assert.Equal(URNValidationResult.NoWebResponse, (await General.RegisterAttendance(new EmployeeAttendanceValidationDetails())).Result);

            // Binding port 0 and stopping at once leaves a loopback port nothing listens on, so
            // the connection fails and both calls give NoWebResponse.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            GlobalVariables.attendanceServiceUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/api/v1.0/qualaRex/";
            listener.Stop();
            Assert.Equal(URNValidationResult.NoWebResponse, (await General.ProcessEmployeeURN("A100200")).Result);
            Assert.Equal(URNValidationResult.NoWebResponse, (await General.RegisterAttendance(new EmployeeAttendanceValidationDetails())).Result);
        }

        [Fact]
        public async Task TheBranchRadiusBoundsThePositionButNotForTheDemoEmployee()
        {
            // 0.001 degrees of latitude is about 111 metres, inside the branch's 150.
            At(BranchLatitude + 0.001, BranchLongitude);
            GlobalVariables.currentAttendanceType = "OL";
            var inside = await General.ProcessEmployeeURN("A100200");
            Assert.True(inside.Success);
            Assert.Equal(URNValidationResult.LocatedAndValid, inside.Result);
            // The details carry the current attendance type, the latitude read from the GPS and
            // the URN scanned.
            Assert.Equal(("OL", BranchLatitude + 0.001, "A100200"), (inside.AttendanceType, inside.CurrentLatitude, inside.URN));

            // 0.002 degrees of latitude is about 222 metres, past the 150-metre radius.
            At(BranchLatitude + 0.002, BranchLongitude);
            var outside = await General.ProcessEmployeeURN("A100200");
            Assert.False(outside.Success);
            Assert.Equal(URNValidationResult.EmployeeNotInBranch, outside.Result);

            // A whole degree, about 111 km away, still succeeds for the demo employee, whose URN
            // isn't bounded by the radius.
            At(BranchLatitude + 1, BranchLongitude);
            Assert.True((await General.ProcessEmployeeURN(GlobalVariables.demoEmployeeURN)).Success);
        }

        [Fact]
        public void TheWarningPageHasATextForEachResult()
        {
            foreach (URNValidationResult result in Enum.GetValues(typeof(URNValidationResult)))
            {
                // Each result's text is the resource named Warning plus the result's name;
                // LocatedAndValid, the one success, shows the Try again button text instead.
                var expected = result == URNValidationResult.LocatedAndValid
                    ? AppResources.ButtonTryAgain
                    : AppResources.ResourceManager.GetString("Warning" + result);
                var shown = Phone.Loop.Invoke(() => new CheckInWarning(new EmployeeAttendanceValidationDetails { Result = result }).FindByName<Label>("WarningText").Text);
                Assert.Equal(expected, shown);
            }
        }

        [Theory]
        [InlineData(URNValidationResult.NoWebResponse, true, nameof(AppResources.WarningNoWebResponse))]
        [InlineData(URNValidationResult.NoInternetConnection, true, nameof(AppResources.WarningNoInternetConnection))]
        [InlineData(URNValidationResult.InvalidURN, false, nameof(AppResources.ButtonTryAgain))]
        public void ConfirmationWarnsOfAFailureAndOffersTryAgainOnlyForTheNetwork(URNValidationResult result, bool tryAgain, string text)
        {
            // Invoke needs a result, so the lambda returns 0; an Assert that fails on the UI
            // thread is thrown again to the test by Invoke.
            Phone.Loop.Invoke(() =>
            {
                var page = new Confirmation(new EmployeeAttendanceValidationDetails { Result = result });
                Assert.Equal(AppResources.ResourceManager.GetString(text), page.FindByName<Label>("ConfirmationText").Text);
                Assert.True(page.FindByName<AnimationView>("WarningAnimation").IsVisible);
                Assert.False(page.FindByName<AnimationView>("OKAnimation").IsVisible);
                // Only the two network failures offer Try again; every other failure offers New
                // attendance instead.
                Assert.Equal(tryAgain, page.FindByName<Button>("TryAgainButton").IsVisible);
                Assert.Equal(!tryAgain, page.FindByName<Button>("NewAttendanceButton").IsVisible);
                return 0;
            });
        }

        [Fact]
        public void ConfirmationNamesACheckOut()
        {
            // The check-in or check-out choice is a global that Confirmation reads when it is
            // built.
            GlobalVariables.currentCheckInOrCheckOut = (int)GlobalVariables.CheckInOrOut.CheckOut;
            var text = Phone.Loop.Invoke(() => new Confirmation(new EmployeeAttendanceValidationDetails { Name = "ana" }).FindByName<Label>("ConfirmationText").Text);

            Assert.Contains(AppResources.CheckOut, text);
            Assert.DoesNotContain(AppResources.CheckIn, text);
            // The name given as ana is shown title-cased as Ana.
            Assert.Contains("Ana", text);
        }

        [Fact]
        public void CasesAreChangedAsEachFunctionSays()
        {
            // SentenceCase lowers every letter and capitalises the first of each sentence; with
            // false it only raises the first letter and leaves the rest as given.
            Assert.Equal("Hello there. General kenobi", General.SentenceCase("hello THERE. general kenobi"));
            Assert.Equal("HELLO there", General.SentenceCase("hELLO there", false));
            // TitleCase keeps only the first word, giving John.
            Assert.Equal("John", General.TitleCase("jOHN smith"));
            Assert.Equal("Maria Jose Rojas", General.TitleCaseFullText("mARIA jose ROJAS"));
        }

        [Fact]
        public async Task ALogEntryNeedsAMessage()
        {
            // CreateAsync reports a null message as ArgumentNullException and an empty one as
            // ArgumentException through its task.
            await Assert.ThrowsAsync<ArgumentNullException>(() => General.LogEntry.CreateAsync(LoggingEventType.Error, null));
            await Assert.ThrowsAsync<ArgumentException>(() => General.LogEntry.CreateAsync(LoggingEventType.Error, ""));
            // Create throws at the call, before any task is made.
            Assert.IsType<ArgumentNullException>(Record.Exception(() => { General.LogEntry.Create(LoggingEventType.Error, null); }));
            Assert.IsType<ArgumentException>(Record.Exception(() => { General.LogEntry.Create(LoggingEventType.Error, ""); }));
            // A real message logs without throwing.
            await General.LogEntry.CreateAsync(LoggingEventType.Error, "message");
        }
    }
}
