// Stand-ins for the Android libraries the head calls (not to be had here): Google Mobile Ads,
// Xamarin.InAppBilling, Xamarin.Facebook, HockeyApp, AuditApp, and the Android parts of NControl,
// Plugin.Permissions and Plugin.Toasts. What a device would show appears on the screen stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Stubs;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context, string applicationCode)
        {
        }

        public static Reward.IRewardedVideoAd GetRewardedVideoAdInstance(Context context)
        {
            return new Reward.RewardedVideoAd();
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }
}

namespace Android.Gms.Ads.Reward
{
    public interface IRewardItem
    {
        int Amount { get; }
    }

    public interface IRewardedVideoAdListener
    {
        void OnRewarded(IRewardItem reward);
        void OnRewardedVideoAdClosed();
        void OnRewardedVideoAdFailedToLoad(int errorCode);
        void OnRewardedVideoAdLeftApplication();
        void OnRewardedVideoAdLoaded();
        void OnRewardedVideoAdOpened();
        void OnRewardedVideoStarted();
    }

    public interface IRewardedVideoAd
    {
        bool IsLoaded { get; }
        IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
        void LoadAd(string adUnitId, AdRequest request);
        void Show();
    }

    /// <summary>The video shows on the screen; watching it to the end rewards, closing it does not.</summary>
    class RewardedVideoAd : IRewardedVideoAd
    {
        public bool IsLoaded { get; private set; }
        public IRewardedVideoAdListener RewardedVideoAdListener { get; set; }

        public void LoadAd(string adUnitId, AdRequest request)
        {
            // Loading always succeeds at once here, so OnRewardedVideoAdFailedToLoad is never
            // called; the real ad loads over the network and can fail.
            IsLoaded = true;
            Looper.MainLooper.Post(() => RewardedVideoAdListener?.OnRewardedVideoAdLoaded());
        }

        public async void Show()
        {
            IsLoaded = false;
            RewardedVideoAdListener?.OnRewardedVideoAdOpened();
            var answer = await Screen.Ask("video ad", "A rewarded video plays.", "watch", "close");
            if (answer == "watch")
            {
                RewardedVideoAdListener?.OnRewarded(new Reward());
            }
            RewardedVideoAdListener?.OnRewardedVideoAdClosed();
        }

        class Reward : IRewardItem
        {
            /// <summary>
            /// Every reward is worth 1 in this stub, where the real amount comes from the ad unit's
            /// settings.
            /// </summary>
            public int Amount => 1;
        }
    }
}

namespace Xamarin.InAppBilling
{
    public static class ItemType
    {
        public const string Product = "inapp";
        public const string Subscription = "subs";
    }

    public class Product
    {
        public string ProductId { get; set; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public delegate void OnConnectedDelegate();

    /// <summary>The store connection. The store always answers unpaid and owns nothing.</summary>
    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
            // The public key is ignored here, so no purchase is checked against a signature as the
            // real library checks it.
            BillingHandler = new BillingHandler(activity);
        }

        public event OnConnectedDelegate OnConnected;
        public event Action<int, string> OnInAppBillingError;

        public bool Connected { get; private set; }
        public BillingHandler BillingHandler { get; }

        public void Connect()
        {
            Looper.MainLooper.Post(() =>
            {
                Connected = true;
                OnConnected?.Invoke();
            });
        }

        public void Disconnect()
        {
            Connected = false;
        }
    }

    public class BillingHandler
    {
        const int PurchaseRequestCode = 1001;
        static readonly HashSet<string> Paid = new HashSet<string>();
        readonly Activity _activity;
        string _pendingSku;

        public BillingHandler(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>Only a test's own call may make the store answer paid for a product.</summary>
        public static void SetPaidForTest(string productId)
        {
            Paid.Add(productId);
        }

        public event Action<string> OnPurchaseConsumed;
        public event Action<int, string> OnPurchaseConsumedError;
        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
        public event Action<int, string> OnProductPurchasedError;
        public event Action<int, Purchase, string, string> OnProductPurchased;
        public event Action<string> InAppBillingProcesingError;
        public event Action OnUserCanceled;
        public event Action<int, string> BuyProductError;
        public event Action<Purchase, string, string> OnPurchaseFailedValidation;

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            // Gives back one product for each requested id without asking any store, and ignores
            // the item type.
            return Task.FromResult<IList<Product>>(skuList.Select(sku => new Product { ProductId = sku }).ToList());
        }

        /// <summary>Starts the store's purchase screen; its answer comes back through the activity's result.</summary>
        public void BuyProduct(Product product)
        {
            _pendingSku = product.ProductId;
            var paid = Paid.Contains(product.ProductId);
            Screen.Show("billing", $"purchase of {product.ProductId}: " + (paid ? "paid" : "not paid"));
            _activity.PerformActivityResult(PurchaseRequestCode, paid ? Result.Ok : Result.Canceled, new Intent());
        }

        public IList<Purchase> GetPurchases(string itemType)
        {
            return itemType == ItemType.Product
                ? Paid.Select(sku => new Purchase { ProductId = sku, PurchaseToken = "token-" + sku }).ToList()
                : new List<Purchase>();
        }

        public void ConsumePurchase(string token)
        {
            // This stub only raises the event: the product stays in the paid set, so GetPurchases
            // still lists it, whereas consuming on the real store ends ownership.
            OnPurchaseConsumed?.Invoke(token);
        }

        public bool HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != PurchaseRequestCode || _pendingSku == null)
            {
                return false;
            }
            var sku = _pendingSku;
            _pendingSku = null;
            if (resultCode == Result.Ok)
            {
                OnProductPurchased?.Invoke(0, new Purchase { ProductId = sku, PurchaseToken = "token-" + sku }, "", "");
            }
            else
            {
                OnUserCanceled?.Invoke();
            }
            return true;
        }
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    public static class Security
    {
        /// <summary>Puts the key back together from its parts, in the order given.</summary>
        public static string Unify(string[] element, int[] order)
        {
            return string.Concat(order.Select(i => element[i]));
        }
    }
}

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        public static void SdkInitialize(Context context)
        {
        }
    }

    public class FacebookException : Exception
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();
    }

    /// <summary>Hands an activity result to the callback registered for its request code.</summary>
    class CallbackManager : ICallbackManager
    {
        internal readonly Dictionary<int, IFacebookCallback> Callbacks = new Dictionary<int, IFacebookCallback>();

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (!Callbacks.TryGetValue(requestCode, out var callback))
            {
                return false;
            }
            if (resultCode == (int)Result.Ok)
            {
                // Success hands over a plain object here, not the share result the real SDK
                // passes.
                callback.OnSuccess(new Java.Lang.Object());
            }
            else
            {
                callback.OnCancel();
            }
            return true;
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public static class AppEventsLogger
    {
        public static void ActivateApp(Application application)
        {
        }
    }
}

namespace Xamarin.Facebook.Share.Model
{
    public class ShareLinkContent
    {
        public string Title { get; private set; }
        public string Description { get; private set; }
        public Android.Net.Uri Url { get; private set; }

        public class Builder
        {
            readonly ShareLinkContent _content = new ShareLinkContent();

            public Builder SetContentTitle(string title)
            {
                _content.Title = title;
                return this;
            }

            public Builder SetContentDescription(string description)
            {
                _content.Description = description;
                return this;
            }

            public Builder SetContentUrl(Android.Net.Uri url)
            {
                _content.Url = url;
                return this;
            }

            public ShareLinkContent Build() => _content;
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    /// <summary>The share screen shows the link; the user's answer comes back as the activity's result.</summary>
    public class ShareDialog
    {
        const int ShareRequestCode = 64207;
        readonly Activity _activity;

        public ShareDialog(Activity activity)
        {
            _activity = activity;
        }

        public enum Mode
        {
            Automatic,
            Native,
            Web
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManager)callbackManager).Callbacks[ShareRequestCode] = callback;
        }

        public async void Show(Model.ShareLinkContent content, Mode mode)
        {
            var answer = await Screen.Ask("share", $"{content.Title}: {content.Description} {content.Url}", "share", "cancel");
            _activity.PerformActivityResult(ShareRequestCode, answer == "share" ? Result.Ok : Result.Canceled, new Intent());
        }
    }
}

namespace HockeyApp.Android
{
    public static class CrashManager
    {
        public static void Register(Activity activity, string appId)
        {
        }
    }
}

namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        /// <summary>The events tracked in this run, in order.</summary>
        public static List<string> TrackedEvents { get; } = new List<string>();

        public static void Register(Application application, string appId)
        {
        }

        public static void TrackEvent(string eventName)
        {
            lock (TrackedEvents)
            {
                TrackedEvents.Add(eventName);
            }
        }
    }
}

namespace AuditApp.Android
{
    public class UserResponseEventArgs : EventArgs
    {
        public string UserResponse { get; set; }
    }

    /// <summary>The rating prompt: after enough uses over enough time it asks the user to rate the app.</summary>
    public class AndroidInterceptAudit
    {
        public static AndroidInterceptAudit Instance { get; } = new AndroidInterceptAudit();

        public int UsesUntilPrompt { get; set; }
        public TimeSpan TimeUntilPrompt { get; set; }

        public event EventHandler<UserResponseEventArgs> UserResponded;
        public event EventHandler AppStoreNotFound;

        public async void Run(Activity activity)
        {
            var settings = Plugin.Settings.CrossSettings.Current;
            var uses = settings.GetValueOrDefault("audit_uses", 0) + 1;
            var firstUse = settings.GetValueOrDefault("audit_first_use", DateTime.UtcNow);
            settings.AddOrUpdateValue("audit_uses", uses);
            settings.AddOrUpdateValue("audit_first_use", firstUse);
            if (uses < UsesUntilPrompt || DateTime.UtcNow - firstUse < TimeUntilPrompt || settings.GetValueOrDefault("audit_answered", false))
            {
                return;
            }
            var answer = await Screen.Ask("rate", "Enjoying the app? Rate it in the store.", "rate", "later", "never");
            settings.AddOrUpdateValue("audit_answered", answer != "later");
            if (answer == "rate")
            {
                AppStoreNotFound?.Invoke(this, EventArgs.Empty);
            }
            UserResponded?.Invoke(this, new UserResponseEventArgs { UserResponse = answer });
        }
    }
}

namespace NControl.Droid
{
    public static class NControlViewRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace NControl.Controls.Droid
{
    public static class NControls
    {
        public static void Init()
        {
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// Does nothing in this stub; the real plugin completes its pending permission requests
        /// from these results.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace Plugin.Toasts
{
    public interface IToastLayoutCustomRenderer
    {
    }

    public class DefaultToastLayoutRenderer : IToastLayoutCustomRenderer
    {
        public DefaultToastLayoutRenderer(Action<INotificationOptions, Android.Widget.ImageView> imageSetter, Func<INotificationOptions, Android.Graphics.Color> backgroundColor)
        {
        }
    }

    /// <summary>The toast shows on the screen stand-in.</summary>
    public class ToastNotificatorImplementation : IToastNotificator
    {
        public static void Init(Activity activity, IToastLayoutCustomRenderer renderer)
        {
        }

        public Task<INotificationResult> Notify(INotificationOptions options)
        {
            Screen.Show("toast", $"{options.Title}: {options.Description}");
            // Answers with null, unlike the real plugin, which returns a notification result.
            return Task.FromResult<INotificationResult>(null);
        }
    }
}
