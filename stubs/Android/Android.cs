// Stand-in for Mono.Android (not to be had here): the Android types the head calls, as plain
// classes that hold what is set on them. The activity lifecycle is driven by the host stand-in.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>
    /// The main thread's message loop. Work posted to it runs, in order, on the thread that
    /// pumps it; it is also that thread's SynchronizationContext.
    /// </summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        int _threadId;

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>When work was last posted or run, so the host can wait until the app is idle.</summary>
        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

        /// <summary>Reports an exception thrown by posted work; the host shows it.</summary>
        public event Action<Exception> Error;

        /// <summary>Runs after each piece of posted work (the platform's page bookkeeping).</summary>
        public Action AfterEach { get; set; }

        public bool IsMainThread => Thread.CurrentThread.ManagedThreadId == _threadId;

        public void Prepare()
        {
            _threadId = Thread.CurrentThread.ManagedThreadId;
            SetSynchronizationContext(this);
        }

        public void Post(Action action)
        {
            LastActivity = DateTime.UtcNow;
            _queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        /// <summary>Runs posted work until none has come for the quiet time, or the time limit passes.</summary>
        public void RunUntilIdle(TimeSpan quiet, TimeSpan limit)
        {
            var previous = Current;
            Prepare();
            try
            {
                Pump(quiet, limit);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        void Pump(TimeSpan quiet, TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (DateTime.UtcNow < end)
            {
                if (_queue.TryTake(out var action, 20))
                {
                    LastActivity = DateTime.UtcNow;
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Error?.Invoke(ex);
                    }
                    AfterEach?.Invoke();
                    LastActivity = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - LastActivity >= quiet)
                {
                    return;
                }
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Res.AssetManager Assets { get; } = new Res.AssetManager();
    }

    public class Intent
    {
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's Assets folder, shipped beside the app.</summary>
    public class AssetManager
    {
        public System.IO.Stream Open(string fileName)
        {
            return System.IO.File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        Multiple,
        SingleTop
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    /// <summary>Runs an alarm's work on the main thread when its time comes, unless it is cancelled first.</summary>
    public static class AlarmManager
    {
        static readonly System.Collections.Generic.Dictionary<int, Timer> Alarms = new System.Collections.Generic.Dictionary<int, Timer>();

        public static void Set(int id, TimeSpan delay, Action onFire)
        {
            Cancel(id);
            Stubs.Screen.Show("alarm", $"{id} set for {DateTime.Now.Add(delay):yyyy-MM-dd HH:mm}");
            lock (Alarms)
            {
                Alarms[id] = new Timer(_ =>
                {
                    lock (Alarms)
                    {
                        if (!Alarms.Remove(id))
                        {
                            return;
                        }
                    }
                    Looper.MainLooper.Post(onFire);
                }, null, delay, Timeout.InfiniteTimeSpan);
            }
        }

        public static void Cancel(int id)
        {
            lock (Alarms)
            {
                if (Alarms.Remove(id, out var timer))
                {
                    timer.Dispose();
                    Stubs.Screen.Show("alarm", $"{id} cancelled");
                }
            }
        }
    }

    /// <summary>A notification shows on the screen stand-in with the sound it plays.</summary>
    public static class NotificationManager
    {
        public static void Notify(string message, string soundName)
        {
            Stubs.Screen.Show("notification", $"{message} (sound: {soundName})");
        }
    }

    /// <summary>
    /// An activity's lifecycle calls, made by the host stand-in as Android makes them.
    /// </summary>
    public class Activity : Context
    {
        public Application Application => (Application)Application.Context;

        public Context ApplicationContext => Application.Context;

        public int ThemeResource { get; private set; }

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public void SetTheme(int resId)
        {
            ThemeResource = resId;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed()
        {
        }

        public void PerformCreate(Bundle bundle) => OnCreate(bundle);

        public void PerformResume() => OnResume();

        public void PerformSaveInstanceState(Bundle bundle) => OnSaveInstanceState(bundle);

        public void PerformDestroy() => OnDestroy();

        /// <summary>An activity this one started for a result has finished: Android hands its result back.</summary>
        public void PerformActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            Looper.MainLooper.Post(() => OnActivityResult(requestCode, resultCode, data));
        }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 1024
    }

    /// <summary>The activity's window: the status bar's look, shown on the screen stand-in.</summary>
    public class Window
    {
        public bool LightStatusBar { get; set; }
        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }
}

namespace Android.Media
{
    /// <summary>Plays a sound: the screen stand-in shows what plays.</summary>
    public class MediaPlayer
    {
        string _sound;

        public static MediaPlayer Create(Android.Content.Context context, string sound) => new MediaPlayer { _sound = sound };

        public bool Looping { get; set; }

        public void Start() => Stubs.Screen.Show("sound", $"playing {_sound}" + (Looping ? " (looping)" : ""));

        public void Stop() => Stubs.Screen.Show("sound", $"stopped {_sound}");
    }
}

namespace Android.Widget
{
    public class ImageView
    {
        public Android.Views.ViewStates Visibility { get; set; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;
    }

    public class Canvas
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }
    }

    public class Paint
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        public string Text { get; private set; }

        public static Uri Parse(string uriString)
        {
            return new Uri { Text = uriString };
        }

        public override string ToString() => Text;
    }
}
