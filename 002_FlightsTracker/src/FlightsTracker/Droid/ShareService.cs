/*
 * Shares a link through the Facebook share dialog in web mode and reports the outcome as a task.
 * ShareContentOnFacebook creates a fresh completion source for each call, and the
 * IFacebookCallback methods complete it. Success records ShareIsDone in the app settings and
 * yields true; cancel or error yields false.
 */
using System.Threading.Tasks;
using Android.Net;
using Java.Lang;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;

[assembly: Xamarin.Forms.Dependency(typeof(FlightsTracker.Droid.ShareService))]
namespace FlightsTracker.Droid
{
	public class ShareService : Object, IFacebookCallback, IShareService
	{
		internal ICallbackManager callbackManager;

		TaskCompletionSource<bool> _taskCompletionSource;

		public void OnCancel()
		{
			// TrySetResult leaves an already completed task unchanged.
			_taskCompletionSource.TrySetResult(false);
		}

		public void OnError(FacebookException p0)
		{
			_taskCompletionSource.TrySetResult(false);
		}

		public void OnSuccess(Object p0)
		{
			IAppSettingsService appSettingsService = App.Resolve<IAppSettingsService>();
			appSettingsService.ShareIsDone = true;
			_taskCompletionSource.SetResult(true);
		}

		public Task<bool> ShareContentOnFacebook(string title, string description, string link)
		{
			_taskCompletionSource = new TaskCompletionSource<bool>();
			// If the title, description or link is empty, it returns false without opening the
			// dialog.
			if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(description) || string.IsNullOrEmpty(link))
			{
				_taskCompletionSource.SetResult(false);
				return _taskCompletionSource.Task;
			}
			callbackManager = CallbackManagerFactory.Create();
			var shareDialog = new ShareDialog(Xamarin.Forms.Forms.Context as Android.App.Activity);
			shareDialog.RegisterCallback(callbackManager, this);
			ShareLinkContent.Builder builder = new ShareLinkContent.Builder();
			builder.SetContentTitle(title).SetContentDescription(description).SetContentUrl(Uri.Parse(link));
			var shareLinkContent = builder.Build();
			shareDialog.Show(shareLinkContent, ShareDialog.Mode.Web);
			return _taskCompletionSource.Task;
		}
	}
}
