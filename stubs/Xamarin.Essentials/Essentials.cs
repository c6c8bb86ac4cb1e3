// Stand-in for the Xamarin.Essentials APIs that QualaRex calls, answering from DeviceState
// (the phone's stand-in) instead of a real device.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class LocationWhenInUse : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission =>
            Task.FromResult(Status(typeof(T)));

        // The user's answer to the prompt is kept as the permission's status.
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission
        {
            DeviceState.Answers.TryGetValue(typeof(T), out var answer);
            // With no answer set, this stub grants the permission at once, whereas
            // Xamarin.Essentials on a device shows the system prompt and keeps the user's choice.
            DeviceState.Statuses[typeof(T)] = answer == PermissionStatus.Unknown ? PermissionStatus.Granted : answer;
            return CheckStatusAsync<T>();
        }

        internal static PermissionStatus Status(Type permission) =>
            DeviceState.Statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown;
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public class FeatureNotEnabledException : InvalidOperationException { }

    public enum NetworkAccess { None, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => DeviceState.Network;
    }

    public enum GeolocationAccuracy { Best }

    public class GeolocationRequest
    {
        /// <summary>
        /// The accuracy and timeout are dropped here, whereas in Xamarin.Essentials the request
        /// keeps them as its DesiredAccuracy and Timeout.
        /// </summary>
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsFromMockProvider { get; set; }

        // Great-circle (haversine) distance on a sphere of the Earth's mean radius.
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians(locationEnd.Latitude - locationStart.Latitude);
            var dLon = Radians(locationEnd.Longitude - locationStart.Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) +
                    Math.Cos(Radians(locationStart.Latitude)) * Math.Cos(Radians(locationEnd.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            var kilometers = 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? kilometers / 1.609344 : kilometers;
        }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (Permissions.Status(typeof(Permissions.LocationWhenInUse)) != PermissionStatus.Granted)
                throw new PermissionException("LocationWhenInUse permission was not granted: " + Permissions.Status(typeof(Permissions.LocationWhenInUse)));
            switch (DeviceState.Gps)
            {
                case GpsState.Off:
                    throw new FeatureNotEnabledException();
                case GpsState.NoFix:
                    return Task.FromResult<Location>(null);
                default:
                    return Task.FromResult(new Location(DeviceState.Latitude, DeviceState.Longitude) { IsFromMockProvider = DeviceState.Gps == GpsState.Mocked });
            }
        }
    }

    /// <summary>
    /// Get returns the default it is given whatever the key, unlike Xamarin.Essentials, which
    /// returns the value stored under the key when there is one.
    /// </summary>
    public static class Preferences
    {
        // Nothing is stored on this phone yet.
        public static string Get(string key, string defaultValue) => defaultValue;
    }

    public enum BrowserLaunchMode { SystemPreferred }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (!DeviceState.BrowserInstalled)
                throw new FeatureNotSupportedException();
            DeviceState.Open("browser " + uri);
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() => DeviceState.Open("app settings");
    }

    public class FileResult
    {
        readonly string path;

        internal FileResult(string path) => this.path = path;

        // Opens the picture file; the task is already complete.
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(path));
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync() =>
            Task.FromResult(DeviceState.PhotoPath == null ? null : new FileResult(DeviceState.PhotoPath));
    }
}
