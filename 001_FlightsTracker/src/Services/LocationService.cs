/*
 * Obtains the device's current position: it checks location permission, configures the shared
 * geolocator once, then reads a position through a cache and returns the result as an AOResult. A
 * denied permission or unavailable or disabled geolocation only posts an alert on the main thread,
 * and the position request still runs afterward. Any exception along the way is logged and turned
 * into an error result.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using FlightsTracker.Resources.Strings;
using AcrUserDialogs = Acr.UserDialogs;

namespace FlightsTracker.Services
{
	using Position = Plugin.Geolocator.Abstractions.Position;
	public class LocationService : ILocationService
	{
		readonly MemoryCache<string, Position> _positionCache = 
			new MemoryCache<string, Position>(TimeSpan.FromSeconds(30));

		private IGeolocator _locator;

		public async Task<AOResult<Position>> GetCurrentLocationAsync()
		{
			var res = new AOResult<Position>();
			try
			{
				await CheckPermissionStatusAsync();

				InitLocator();
				var position = await GetPositionAsync();

				res.SetSuccess(position);
			}
			catch (Exception ex)
			{
				ErrorsTracker.TrackError(ex, ex.Message, null, "GetCurrentLocationAsync", "LocationService", 34);
				res.SetError("GetCurrentLocationAsync_exeption", ex.Message, ex);
			}
			return res;
		}

		private async Task CheckPermissionStatusAsync()
		{
			var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
			if (PermissionStatus.Granted != status)
			{
				await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
			}

			// The status is read again because the user's answer to the request is only known
			// afterward, and only an explicit Denied leads to the app-settings prompt.
			status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
			if (status == PermissionStatus.Denied)
			{
				// The alert is posted to the UI thread and not awaited, so this method returns and
				// positioning continues while the dialog is open.
				Device.BeginInvokeOnMainThread(async () =>
				{
					await AcrUserDialogs.UserDialogs.Instance.AlertAsync(Strings.GeolocationNotGranted);
					CrossPermissions.Current.OpenAppSettings();
				});
			}
		}

		Task<Position> GetPositionAsync()
		{
			// One constant key is used, so every caller shares the same cached position.
			return _positionCache.GetAsync("CurrentPosition",() =>
			{
				// When the cache has to produce a value, this waits up to 10 seconds for a fix.
				return _locator.GetPositionAsync(TimeSpan.FromSeconds(10));
			});
		}

		void InitLocator()
		{
			// The locator is configured only once, so later calls skip both the accuracy setup and
			// the availability alerts.
			if (_locator != null)
				return;

			_locator = CrossGeolocator.Current;
			
			// The accuracy is given in metres.
			_locator.DesiredAccuracy = 50;
			
			if (!_locator.IsGeolocationAvailable)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await AcrUserDialogs.UserDialogs.Instance.AlertAsync(Strings.GeolocationNotAvailable);
				});
			}

			if (!_locator.IsGeolocationEnabled)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await AcrUserDialogs.UserDialogs.Instance.AlertAsync(Strings.GeolocationNotEnabled);
				});
			}
		}
	}

}
