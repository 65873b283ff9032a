// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android, not to be had
// here): Forms.Init sets the Forms platform services on the main thread's loop, and
// FormsAppCompatActivity starts the app. Renderers draw nothing: the screen stand-in reads the
// Forms pages themselves.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
            {
                return;
            }
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResources>();
            IsInitialized = true;
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// A fixed 1080 by 1920 pixel screen at scale 3 in this stub, where the real platform
            /// reads the size of the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class AndroidSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsMainThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

            public Ticker CreateTicker() => new LoopTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            /// <summary>
            /// Every named size gives 14 here, whatever the size or element type, unlike the real
            /// platform, which gives a different size for each NamedSize.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// The cancellation token is ignored in this stub, unlike the real platform, which
            /// passes it on to the request.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

            /// <summary>
            /// This stub always throws, where the real platform returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Stubs.Screen.Show("browser", uri.ToString());

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Every view measures 100 by 40 here, whatever the constraints, where the real
            /// platform measures the native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
        }

        class LoopTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>Hands the app to Forms and starts it, as the platform does on first load.</summary>
        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            Xamarin.Forms.Application.Current = application;
            Looper.MainLooper.AfterEach = UpdateVisiblePages;
            application.SendStart();
            UpdateVisiblePages();
        }

        Page[] _visiblePages = new Page[0];

        /// <summary>
        /// Sends Appearing to the pages that came into view and Disappearing to those that left,
        /// as the platform's renderers do.
        /// </summary>
        public void UpdateVisiblePages()
        {
            var visible = new System.Collections.Generic.List<Page>();
            var navigation = Xamarin.Forms.Application.Current?.MainPage?.Navigation;
            Page page = navigation?.ModalStack.LastOrDefault() ?? Xamarin.Forms.Application.Current?.MainPage;
            while (page != null)
            {
                visible.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            foreach (var gone in _visiblePages.Except(visible).Reverse())
            {
                gone.SendDisappearing();
            }
            var shown = visible.Except(_visiblePages).ToList();
            _visiblePages = visible.ToArray();
            foreach (var added in shown)
            {
                added.SendAppearing();
            }
        }

        /// <summary>
        /// The back key: the top modal page handles it or is popped; otherwise the main page
        /// handles it.
        /// </summary>
        public override void OnBackPressed()
        {
            var navigation = Xamarin.Forms.Application.Current.MainPage.Navigation;
            var modal = navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    navigation.PopModalAsync();
                }
                return;
            }
            Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (Xamarin.Forms.Application.Current != null && started)
            {
                Xamarin.Forms.Application.Current.SendResume();
            }
            started = true;
        }

        bool started;

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            Xamarin.Forms.Application.Current?.SendSleep();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class DisplayMetrics
    {
        public float Density { get; set; } = 3;
    }

    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }

    public class NativeView
    {
        public global::Android.Graphics.Color BackgroundColor { get; private set; }

        public void SetBackgroundColor(global::Android.Graphics.Color color)
        {
            BackgroundColor = color;
        }
    }

    public class ViewRenderer<TView> where TView : View
    {
        public TView Element { get; private set; }
        public NativeView Control { get; } = new NativeView();
        public Resources Resources { get; } = new Resources();

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            Element = e.NewElement;
        }

        protected virtual void OnDraw(global::Android.Graphics.Canvas canvas)
        {
        }

        /// <summary>
        /// Does nothing in this stub, so OnDraw is never called; on Android this schedules a
        /// redraw.
        /// </summary>
        public void Invalidate()
        {
        }
    }

    public class ViewRenderer : ViewRenderer<View>
    {
    }

    public class EditorRenderer : ViewRenderer<Editor>
    {
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            return new global::Android.Graphics.Color
            {
                A = (byte)(color.A * 255),
                R = (byte)(color.R * 255),
                G = (byte)(color.G * 255),
                B = (byte)(color.B * 255)
            };
        }
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target)
        {
        }
    }
}
