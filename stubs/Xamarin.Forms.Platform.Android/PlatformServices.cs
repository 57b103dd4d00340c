// Stand-in for the Xamarin.Forms Android platform services: what Xamarin.Forms 5 asks of its platform (main-thread
// calls, timers, an animation ticker, the loaded assemblies, named sizes, system styles), answered for the phone.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Always Light in this stub; the real Android platform services follow the system's night-mode
    /// setting.
    /// </summary>
    class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired
        {
            get { return !MainThread.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainThread.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Medium:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new PhoneStorageFile();
        }

        public void OpenUriAction(Uri uri)
        {
            PhonePlatform.OpenUri(uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            MainThread.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            PhonePlatform.Quit();
        }

        /// <summary>
        /// Every view measures 0 by 0 here, whatever the constraints; the real Android services
        /// measure the view through its native renderer.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(0, 0));
        }
    }

    // The app's isolated storage (Xamarin.Forms keeps its image cache there): a folder in the app's private folder.
    class PhoneStorageFile : IIsolatedStorageFile
    {
        static string Full(string path)
        {
            var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), ".isolated-storage");
            return Path.Combine(root, path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    // Animation frames: about sixty a second while an animation runs, each handed to the main thread.
    class PhoneTicker : Ticker
    {
        readonly ManualResetEventSlim enabled = new ManualResetEventSlim();
        Thread thread;

        /// <summary>
        /// A background thread that sleeps 16 ms between ticks stands in for the real Android
        /// ticker, which is driven by the system's frame callbacks.
        /// </summary>
        protected override void EnableTimer()
        {
            enabled.Set();
            if (thread != null)
                return;
            thread = new Thread(() =>
            {
                while (true)
                {
                    enabled.Wait();
                    Thread.Sleep(16);
                    if (enabled.IsSet)
                        MainThread.PostTick(() => SendSignals());
                }
            }) { IsBackground = true, Name = "ticker" };
            thread.Start();
        }

        protected override void DisableTimer()
        {
            enabled.Reset();
        }
    }

    /// <summary>
    /// A fixed 1080 by 1920 pixel screen at scale 3 (360 by 640 units); the real Android device
    /// info reads the display's metrics and follows rotation.
    /// </summary>
    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(1080, 1920); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(360, 640); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }

    // Device.Styles, which Xamarin.Forms' Application reads from the platform.
    class PhoneSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }
}
