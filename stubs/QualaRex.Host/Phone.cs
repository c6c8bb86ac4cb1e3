// Stand-in for the phone's screen and touch: runs the real App on the host platform, carries out
// one command at a time (tap, type, pick, answer, back, ...) and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using GoogleVisionBarCodeScanner;
using Lottie.Forms;
using GlobalVariables = QualaRex.Functions.GlobalVariables;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QualaRex.Host
{
    public class Phone
    {
        static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled));

        public readonly UiLoop Loop;
        // What the phone opened outside the app since the screen was last read (browser, settings).
        public readonly List<string> Opened = new();
        public AlertArguments Alert { get; private set; }
        public App App { get; private set; }

        public Phone(string serviceUrl = null)
        {
            if (serviceUrl != null)
                GlobalVariables.attendanceServiceUrl = serviceUrl;
            // The phone's language and region.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            Loop = new UiLoop();
            HostPlatform.Init(Loop);
            DeviceState.Opened += what => Opened.Add(what);
            // Alerts are recorded here and not shown. The page's DisplayAlert waits on the
            // arguments' result, which only Answer sets, whereas on Android the platform opens a
            // dialog for this message.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Alert = args);
            Start();
        }

        // Opens the app afresh, as after the user closed it.
        public void Start()
        {
            Alert = null;
            Opened.Clear();
            // Only a new App is made; static state such as the scanner's flags and GlobalVariables
            // keeps its values, which a real restart of the app would reset.
            App = Loop.Invoke(() => new App());
            Settle();
        }

        public Shell Shell => (Shell)App.MainPage;

        public Page TopPage => Loop.Invoke(() => Shell.Navigation.ModalStack.LastOrDefault() ?? Shell.CurrentPage);

        // Waits until the app has nothing left to do: no work queued, no animation running (bounded).
        public void Settle(int maxMilliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            do
            {
                Loop.Invoke(Show);
                Thread.Sleep(20);
            }
            while (clock.ElapsedMilliseconds < maxMilliseconds && !(Loop.Idle(250) && !(HostPlatform.Ticker?.Running ?? false)));
            Loop.Invoke(Show);
        }

        // What a renderer would do: build the shown content and enable the pages on screen.
        bool Show()
        {
            var section = Shell.CurrentItem?.CurrentItem;
            (section?.CurrentItem as IShellContentController)?.GetOrCreateContent();
            var pages = new List<Page> { Shell };
            if (section != null)
                pages.AddRange(section.Stack.Where(p => p != null));
            pages.AddRange(Shell.Navigation.ModalStack);
            if (Shell.CurrentPage != null)
                pages.Add(Shell.CurrentPage);
            // Setting IsPlatformEnabled is the only renderer work done; nothing is measured, laid
            // out or drawn.
            foreach (var page in pages.Where(p => !p.IsPlatformEnabled))
                IsPlatformEnabled.SetValue(page, true);
            return true;
        }

        public string Do(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Screen();
            var command = words[0].ToLowerInvariant();
            var rest = words.Length > 1 ? words[1].Trim() : "";
            string said = null;
            switch (command)
            {
                case "tap":
                    said = Loop.Invoke(() => Tap(rest));
                    break;
                case "type":
                    said = Loop.Invoke(() => Type(rest));
                    break;
                case "pick":
                    said = Loop.Invoke(() => Pick(rest));
                    break;
                case "answer":
                    said = Loop.Invoke(() => Answer(rest));
                    break;
                case "back":
                    Loop.Invoke(() => ((Page)Shell.Navigation.ModalStack.LastOrDefault() ?? Shell).SendBackButtonPressed());
                    break;
                case "menu":
                    said = Loop.Invoke(() => Menu(rest));
                    break;
                case "goto":
                    Loop.Invoke(() => Shell.GoToAsync(rest));
                    break;
                case "scan":
                    said = Loop.Invoke(() => Scan(rest));
                    break;
                case "photo":
                    DeviceState.PhotoPath = rest == "none" || rest == "" ? null : rest;
                    break;
                case "gps":
                    said = Gps(rest);
                    break;
                case "network":
                    DeviceState.Network = rest == "off" ? NetworkAccess.None : NetworkAccess.Internet;
                    break;
                case "browser":
                    DeviceState.BrowserInstalled = rest != "none";
                    break;
                case "permission":
                    said = Permission(rest);
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest == "" ? "1" : rest, CultureInfo.InvariantCulture)));
                    break;
                case "show":
                    break;
                default:
                    said = "unknown command: " + command;
                    break;
            }
            Settle();
            return (said == null ? "" : said + "\n") + Screen();
        }

        string Tap(string target)
        {
            // Buttons are matched by field name or text among the visible elements of the top
            // page, and IsEnabled is not checked, while a disabled button on a phone ignores taps.
            var button = Visible(TopPage).OfType<Button>().FirstOrDefault(b => NameOf(b) == target || b.Text == target);
            if (button == null)
                return "no button on screen: " + target;
            IButtonController controller = button;
            controller.SendPressed();
            controller.SendReleased();
            controller.SendClicked();
            return null;
        }

        string Type(string text)
        {
            var entry = Visible(TopPage).OfType<Entry>().FirstOrDefault();
            if (entry == null)
                return "no entry on screen";
            // The whole text is set in one assignment, so at most one TextChanged is raised, where
            // typing on a phone raises one for each key.
            entry.Text = text;
            return null;
        }

        string Pick(string item)
        {
            var picker = Visible(TopPage).OfType<Picker>().FirstOrDefault(p => p.Items.Contains(item));
            if (picker == null)
                return "no picker offers: " + item;
            picker.SelectedIndex = picker.Items.IndexOf(item);
            return null;
        }

        string Answer(string button)
        {
            var alert = Alert;
            if (alert == null || (button != alert.Accept && button != alert.Cancel))
                return "no alert with the button: " + button;
            Alert = null;
            alert.SetResult(button == alert.Accept);
            return null;
        }

        string Menu(string title)
        {
            var item = Shell.Items.FirstOrDefault(i => i.Title == title);
            if (item == null)
                return "no flyout item: " + title;
            ((IShellController)Shell).OnFlyoutItemSelected(item);
            return null;
        }

        string Scan(string code)
        {
            var format = BarcodeFormats.QRCode;
            var words = code.Split(' ');
            if (words.Length > 1 && Enum.TryParse(words[^1], true, out BarcodeFormats named))
            {
                format = named;
                code = string.Join(' ', words[..^1]);
            }
            var camera = Visible(TopPage).OfType<CameraView>().FirstOrDefault();
            if (camera == null)
                return "no camera on screen";
            return camera.Present(code, format) ? null : "the camera detects nothing";
        }

        static string Gps(string what)
        {
            var words = what.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "off":
                    DeviceState.Gps = GpsState.Off;
                    return null;
                case "none":
                    DeviceState.Gps = GpsState.NoFix;
                    return null;
                case "mock":
                    DeviceState.Gps = GpsState.Mocked;
                    words = words[1..];
                    break;
                default:
                    DeviceState.Gps = GpsState.Position;
                    break;
            }
            if (words.Length != 2)
                return "gps LATITUDE LONGITUDE | gps mock LATITUDE LONGITUDE | gps off | gps none";
            DeviceState.Latitude = double.Parse(words[0], CultureInfo.InvariantCulture);
            DeviceState.Longitude = double.Parse(words[1], CultureInfo.InvariantCulture);
            return null;
        }

        static string Permission(string what)
        {
            var words = what.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var permission = words.FirstOrDefault() switch
            {
                "camera" => typeof(Permissions.Camera),
                "location" => typeof(Permissions.LocationWhenInUse),
                _ => null
            };
            if (permission == null || words.Length != 2)
                return "permission camera|location grant|deny";
            DeviceState.Answers[permission] = words[1] == "deny" ? PermissionStatus.Denied : PermissionStatus.Granted;
            return null;
        }

        // The screen as text: the page on top, its visible elements in order, and an alert.
        public string Screen() => Loop.Invoke(() =>
        {
            var text = new StringBuilder();
            foreach (var what in Opened)
                text.AppendLine("phone opened: " + what);
            Opened.Clear();
            var page = TopPage;
            text.AppendLine($"== {page.GetType().Name}: {page.Title}");
            foreach (var element in Visible(page))
            {
                var line = Describe(element);
                if (!string.IsNullOrEmpty(line))
                    text.AppendLine("  " + line);
            }
            if (Alert != null)
                text.AppendLine($"alert: {Alert.Title}: {Alert.Message} " + string.Join(" ", new[] { Alert.Accept, Alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]")));
            return text.ToString();
        });

        public static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement view && (!view.IsVisible || view.Opacity <= 0))
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var shown in Visible(child))
                    yield return shown;
        }

        string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText?.ToString() ?? label.Text;
                case Button button:
                    return IsIcon(button.Text) ? $"[{NameOf(button) ?? "icon"}]" : $"[{button.Text}]";
                case Entry entry:
                    return $"entry {NameOf(entry)}: {entry.Text}";
                case Picker picker:
                    return $"picker {picker.Title}: {string.Join(" | ", picker.Items)} (selected: {picker.SelectedItem switch { null => "none", _ => picker.Items[picker.SelectedIndex] }})";
                case Image image when image.Source != null:
                    return "image: " + ImageOf(image.Source);
                case AnimationView animation:
                    return "animation: " + animation.Animation;
                case CameraView:
                    return "camera" + (Methods.IsTorchOn() ? " (torch on)" : "");
                default:
                    return null;
            }
        }

        static bool IsIcon(string text) => !string.IsNullOrEmpty(text) && text.All(c => c >= '\uE000' && c <= '\uF8FF');

        static string ImageOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case StreamImageSource stream:
                    using (var data = stream.Stream(CancellationToken.None).Result)
                    using (var codec = SKCodec.Create(data))
                        return $"picture {codec.Info.Width}x{codec.Info.Height}";
                default:
                    return source.ToString();
            }
        }

        // The x:Name of an element: the page's field that holds it.
        static string NameOf(Element element)
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
                if (parent is Page page)
                    return page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                        .FirstOrDefault(f => f.GetValue(page) == element)?.Name;
            return null;
        }
    }
}
