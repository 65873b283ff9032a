/*
 * Starts the Android app: it sets up crash and metrics reporting, Facebook, Xamarin.Forms, the
 * app-rating prompt, dialogs, billing, custom controls, toasts and ads, then loads the shared App.
 * Later lifecycle callbacks share state through Application.Current.Resources. "IsAppRunning" is
 * set true on resume and false when state is saved. On each resume, a pending alarm id under
 * "AlarmManager" is cancelled and its message shown. Activity results go to the Facebook callback
 * manager and to billing, and permission results go to the Permissions plugin.
 */
using System;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AuditApp.Android;
using FlightsTracker.Services;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using NControl.Controls.Droid;
using NControl.Droid;
using Plugin.Permissions;
using Plugin.Toasts;
using Xamarin;
using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Application = Xamarin.Forms.Application;

namespace FlightsTracker.Droid
{
    [Activity(Label = "Flight Track and Timer", Icon = "@drawable/ic_launcher", Theme = "@style/SplashTheme",
             MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
             LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        const string HOCKEY_APP_KEY = "YOUR_HOCKEYAPP_APP_ID";
        const string PlayMarketStoreKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        protected override void OnCreate(Bundle bundle)
        {
            // The layout resources and MainTheme are set before base.OnCreate, so the activity is
            // built with MainTheme instead of the SplashTheme declared in the attribute.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            SetTheme(Resource.Style.MainTheme);

            base.OnCreate(bundle);

            CrashManager.Register(this, HOCKEY_APP_KEY);
            MetricsManager.Register(Application, HOCKEY_APP_KEY);

            FacebookSdk.SdkInitialize(this.ApplicationContext);
            // Forms.Init must come before anything that uses Forms types, such as
            // DependencyService in ToastNotificationsInit, and before LoadApplication.
            Forms.Init(this, bundle);

            InitAppRate();
            UserDialogs.Init(this.Application);
            InAppBillingService.Init(PlayMarketStoreKey);
            NControlViewRenderer.Init();
            NControls.Init();
            ToastNotificationsInit();
            MobileAds.Initialize(this, "YOUR_ADMOB_APP_ID");

            // Comes last, so App starts only after every service above has been initialized.
            LoadApplication(new App());
        }

        protected override void OnResume()
        {
            base.OnResume();
            AppEventsLogger.ActivateApp(this.Application);
            // This is set true on every resume and false in OnSaveInstanceState, so shared code
            // can check whether the activity is in the foreground.
            Xamarin.Forms.Application.Current.Resources["IsAppRunning"] = true;

            // This is async void and not awaited, so OnResume returns while the alarm alert may
            // still be open.
            ConfigureAlarmManager();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            Xamarin.Forms.Application.Current.Resources["IsAppRunning"] = false;
            base.OnSaveInstanceState(outState);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The cast to the concrete ShareService is needed to reach callbackManager, and it
            // throws if another IShareService implementation is registered.
            var shareServer = (ShareService)App.Resolve<IShareService>();
            // Passes the result on to the Facebook callback manager so a login or share can
            // complete (skipped when no callback manager exists), and to billing so a purchase can.
            shareServer.callbackManager?.OnActivityResult(requestCode, (int) resultCode, data);
            // Billing receives every result whatever the requestCode, so telling its own requests
            // apart is up to the billing service.
            InAppBillingService.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnDestroy()
        {
            // Billing is released before the base activity is torn down.
            InAppBillingService.Destroy();
            base.OnDestroy();
        }

        void ToastNotificationsInit()
        {
            DependencyService.Register<ToastNotificatorImplementation>();
            // The toast renderer hides the image view and uses the background color from the hex
            // value at 85% opacity.
            ToastNotificatorImplementation.Init(this, new DefaultToastLayoutRenderer(
                                                    (arg, img) => { img.Visibility = ViewStates.Gone; },
                                                    arg => Color.FromHex("33238F").MultiplyAlpha(0.85).ToAndroid()));
        }

        async void ConfigureAlarmManager()
        {
            // A nonzero "AlarmManager" value is a pending alarm id. For id 5, alarm 5 is
            // cancelled, the value is reset to 0 and the stored message is shown. An id of 0 means
            // nothing is pending.
            if (Xamarin.Forms.Application.Current.Resources.ContainsKey("AlarmManager"))
            {
                var alarmId = (int)Xamarin.Forms.Application.Current.Resources["AlarmManager"];
                if (alarmId == 0)
                {
                    return;
                }

                // This expects "AlarmManagerMessage" to be set whenever the id is nonzero.
                var alarmMessage = (string)Xamarin.Forms.Application.Current.Resources["AlarmManagerMessage"];

                var notificationService = App.Resolve<INotificationService>();

                notificationService.CancelAlarm(alarmId);
                // The id is reset before the alert is awaited, so a later resume skips it even
                // while the alert is still open.
                Xamarin.Forms.Application.Current.Resources["AlarmManager"] = 0;

                await UserDialogs.Instance.AlertAsync(alarmMessage);
            }
        }

        void InitAppRate()
        {
            // The thresholds and event handlers are set on the shared instance before Run, so they
            // apply to this run.
            AndroidInterceptAudit.Instance.UsesUntilPrompt = 3;
            AndroidInterceptAudit.Instance.TimeUntilPrompt = TimeSpan.FromDays(2);

            AndroidInterceptAudit.Instance.UserResponded += (sender, e) =>
            {
                // The event name is "AndroidInterceptAudit_" followed by the response value.
                TryToSendAnalytics($"AndroidInterceptAudit_{e.UserResponse}");
            };

            AndroidInterceptAudit.Instance.AppStoreNotFound += (sender, e) =>
            {
                TryToSendAnalytics("AndroidInterceptAudit_AppStoreNotFound");
            };

            AndroidInterceptAudit.Instance.Run(this);
        }

        void TryToSendAnalytics(string message)
        {
            // Any failure while resolving or tracking is reported through TrackError with the same
            // message, so these prompt event handlers never throw.
            try
            {
                var analytics = App.Resolve<IAnalyticsService>();
                analytics.TrackEvent(message);
            }
            catch (Exception ex)
            {
                ex.TrackError(message);
            }
        }


    }
}
