/*
 * Shows a rewarded video ad through the Google Mobile Ads SDK and reports whether the reward was
 * earned. The constructor gets the shared rewarded-video instance, attaches a Listner to it and
 * starts a load. ShowVideoAdAsync shows a loaded ad and awaits the listener's task. OnRewarded
 * completes that task with true, and OnRewardedVideoAdClosed completes it with false only if it is
 * still pending. Reward, close and load failure each call LoadAd, so the next ad is already being
 * fetched.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.Threading.Tasks;
using Android.Gms.Ads;
using Android.Gms.Ads.Reward;

[assembly: Xamarin.Forms.Dependency(typeof(FlightsTracker.Droid.AdService))]
namespace FlightsTracker.Droid
{
	public class AdService : IAdService
	{
		private TaskCompletionSource<bool> _tcs;

		private Listner _ls;

		private IRewardedVideoAd _rewardedVideoAd;

		public AdService()
		{
			_rewardedVideoAd = MobileAds.GetRewardedVideoAdInstance(Application.Context);
			_ls = new Listner(this);
			_rewardedVideoAd.RewardedVideoAdListener = _ls;

			LoadAd();
		}

		public async Task ShowAsync()
		{
		}

		public async Task<bool> ShowVideoAdAsync()
		{
			_tcs = new TaskCompletionSource<bool>();

			// With no ad loaded, the call starts a load and returns false at once, so the caller
			// can try again later.
			if(_rewardedVideoAd.IsLoaded)
			{
				_rewardedVideoAd.Show();
				// Each call replaces the listener's completion source, so only the latest show is
				// awaited.
				var res = await _ls.isAdClosedAsync();
				if(res)
				{
					_tcs.SetResult(true);
				}
				else
				{
					_tcs.SetResult(false);
				}
			}
			else
			{
				LoadAd();
				_tcs.SetResult(false);
			}

			var result = await _tcs.Task;
			return result;
		}

		public void LoadAd()
		{
			if(!_rewardedVideoAd.IsLoaded)
			{
				var Builder = new AdRequest.Builder();

				_rewardedVideoAd.LoadAd("ca-app-pub-0000000000000000/0000000000", Builder.Build());
			}
		}
	}

	public class Listner : Java.Lang.Object, IRewardedVideoAdListener
	{
		private TaskCompletionSource<bool> _tcs;
		private AdService _ads;

		public Listner(AdService ads)
		{
			_ads = ads;
		}
		public Task<bool> isAdClosedAsync()
		{
			_tcs = new TaskCompletionSource<bool>();
			return _tcs.Task;
		}
		public void OnRewarded(IRewardItem reward)
		{
			_ads.LoadAd();
			_tcs.SetResult(true);
		}

		public void OnRewardedVideoAdClosed()
		{
			_ads.LoadAd();
			_tcs.TrySetResult(false);
		}

		public void OnRewardedVideoAdLoaded()
		{
		}

		public void OnRewardedVideoAdOpened()
		{
		}
		public void OnRewardedVideoStarted()
		{
		}


		public void OnRewardedVideoAdFailedToLoad(int errorCode)
		{
			_ads.LoadAd();
		}

		public void OnRewardedVideoAdLeftApplication()
		{
		}
	}
}
