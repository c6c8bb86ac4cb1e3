// Part of the stand-in for the Xamarin.Forms Android platform (what Forms.Init does on a phone):
// platform services on the UI loop, a timer-driven ticker so animations take their time, named sizes
// and the system resources. No renderer: nothing is drawn.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QualaRex.Host
{
    public class HostPlatform : IPlatformServices
    {
        readonly UiLoop loop;

        public HostPlatform(UiLoop loop) => this.loop = loop;

        public static HostTicker Ticker { get; private set; }

        public static void Init(UiLoop loop)
        {
            Device.PlatformServices = new HostPlatform(loop);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public bool IsInvokeRequired => !loop.IsUiThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This is always Light here, whereas Android reports the system's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public Ticker CreateTicker() => Ticker = new HostTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public Color GetNamedColor(string name) => Color.Default;

        // Android's text sizes, in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Header => 96,
            NamedSize.Caption => 12,
            _ => 14
        };

        /// <summary>
        /// Every view measures as zero here, since no native view exists; on Android the renderer
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>
        /// This member and the next two throw here, while on Android they fetch the URI's stream,
        /// give isolated storage and open the URI.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void QuitApplication()
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }
    }

    public class HostTicker : Ticker
    {
        readonly UiLoop loop;
        Timer timer;

        public HostTicker(UiLoop loop) => this.loop = loop;

        public bool Running => timer != null;

        protected override void EnableTimer() => timer = new Timer(_ => loop.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
