// Stand-in for the phone itself, in place of the Xamarin.Essentials package (whose netstandard build
// throws off a device). The host's commands set this state; the Essentials stand-ins read it.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum GpsState { NoFix, Position, Mocked, Off }

    public static class DeviceState
    {
        public static NetworkAccess Network = NetworkAccess.Internet;
        public static GpsState Gps = GpsState.NoFix;
        public static double Latitude, Longitude;
        public static bool BrowserInstalled = true;
        // The image file in front of the camera; null means the user cancels the capture.
        public static string PhotoPath;
        // What the user answers to each permission prompt, and the status each permission has.
        public static readonly Dictionary<Type, PermissionStatus> Answers = new Dictionary<Type, PermissionStatus>();
        public static readonly Dictionary<Type, PermissionStatus> Statuses = new Dictionary<Type, PermissionStatus>();
        // What the phone shows outside the app: the browser at an address, or the app settings.
        public static event Action<string> Opened;

        internal static void Open(string what) => Opened?.Invoke(what);

        public static void Reset()
        {
            Network = NetworkAccess.Internet;
            Gps = GpsState.NoFix;
            BrowserInstalled = true;
            PhotoPath = null;
            Answers.Clear();
            Statuses.Clear();
        }
    }
}
