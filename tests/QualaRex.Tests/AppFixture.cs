using System;
using System.IO;
using System.Linq;
using AttendanceServer;
using Microsoft.AspNetCore.Builder;
using QualaRex.Functions;
using QualaRex.Host;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QualaRex.Tests
{
    // One phone and one attendance service for the whole run: Xamarin.Forms keeps its platform in statics.
    public sealed class AppFixture : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, so the real address can only be read
        /// from Server.Urls after StartAsync.
        /// </summary>
        public readonly WebApplication Server = AttendanceService.Build(new[] { "--urls", "http://127.0.0.1:0" });
        public readonly string ServiceUrl;
        public readonly Phone Phone;

        public AppFixture()
        {
            Server.StartAsync().GetAwaiter().GetResult();
            ServiceUrl = Server.Urls.First() + "/api/v1.0/qualaRex/";
            Phone = new Phone(ServiceUrl);
        }

        public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    [Collection("app")]
    public abstract class AppTest
    {
        public const double BranchLatitude = 9.9333, BranchLongitude = -84.0833;
        protected readonly AppFixture app;

        protected AppTest(AppFixture app)
        {
            this.app = app;
            DeviceState.Reset();
            // Some tests point this global at a wrong address, so it is set back to the fixture's
            // service before every test.
            GlobalVariables.attendanceServiceUrl = app.ServiceUrl;
            app.Phone.Start();
        }

        protected Phone Phone => app.Phone;

        protected Page Top => Phone.TopPage;

        // Runs the commands in turn and gives the last screen.
        protected string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = Phone.Do(command);
            return screen;
        }

        /// <summary>
        /// The lookup runs on the UI loop's thread, and the caller waits for the element it finds.
        /// </summary>
        protected T Named<T>(string name) where T : Element => Phone.Loop.Invoke(() => Top.FindByName<T>(name));

        protected static void Grant(params Type[] permissions)
        {
            foreach (var permission in permissions)
                DeviceState.Statuses[permission] = PermissionStatus.Granted;
        }

        protected static void At(double latitude, double longitude)
        {
            DeviceState.Gps = GpsState.Position;
            DeviceState.Latitude = latitude;
            DeviceState.Longitude = longitude;
        }

        // Both permissions answered before, the phone at the branch, the QR reader open for a check-in.
        protected string OpenReader(string type = "Journal start")
        {
            Grant(typeof(Permissions.Camera), typeof(Permissions.LocationWhenInUse));
            At(BranchLatitude, BranchLongitude);
            return Do("tap labelRegisterAttendanceCheckInIcon", "pick " + type, "tap Next");
        }

        protected string Store
        {
            get
            {
                var path = AttendanceService.StorePath(app.Server);
                // Until an attendance is stored the file doesn't exist, and the store reads as
                // empty text.
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        protected static string Photo(int width, int height)
        {
            // The file name carries the size, so photos of one size reuse a single file in the
            // temp folder.
            var path = Path.Combine(Path.GetTempPath(), $"photo-{width}x{height}.jpg");
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Gray);
            using var file = File.Create(path);
            bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 80);
            return path;
        }
    }
}
