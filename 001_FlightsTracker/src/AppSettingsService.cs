/*
 * Keeps the app's preferences in the platform settings store through the Settings plugin, with
 * each property keyed by its own name via nameof, so renaming a property loses the value stored
 * under the old name. Getters fall back to a fixed default while nothing is stored. Setters write
 * straight to the store, which leaves SaveAsync with nothing to do.
 */
using System.Threading.Tasks;
using FlightsTracker.Enums;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace FlightsTracker
{
    /// <summary>
    /// Each value is read from and written to the platform settings store at once, so it lasts
    /// after a restart.
    /// </summary>
    public class AppSettingsService : IAppSettingsService
    {
        /// <summary>
        /// Read on every access rather than held in a field, so each get and set goes through the
        /// plugin's current instance.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public bool ShareIsDone
        {
            get { return AppSettings.GetValueOrDefault(nameof(ShareIsDone), false); }
            set { AppSettings.AddOrUpdateValue(nameof(ShareIsDone), value); }
        }

        public bool IsFreeApp
        {
            // Defaults to true, so an install with nothing stored counts as the free app.
            get { return AppSettings.GetValueOrDefault(nameof(IsFreeApp), true); }
            set { AppSettings.AddOrUpdateValue(nameof(IsFreeApp), value); }
        }

        /// <summary>
        /// -10000 until a balance is stored.
        /// </summary>
        public int? SearchesRemainingCounter
        {
            get { return AppSettings.GetValueOrDefault<int?>(nameof(SearchesRemainingCounter), -10000); }
            set { AppSettings.AddOrUpdateValue(nameof(SearchesRemainingCounter), value); }
        }

        public bool IsAdDisabled
        {
            get { return AppSettings.GetValueOrDefault(nameof(IsAdDisabled), false); }
            set { AppSettings.AddOrUpdateValue(nameof(IsAdDisabled), value); }
        }

        public bool IsTavelPageEnabled
        {
            get { return AppSettings.GetValueOrDefault(nameof(IsTavelPageEnabled), false); }
            set { AppSettings.AddOrUpdateValue(nameof(IsTavelPageEnabled), value); }
        }

        public int BeforeArrivalTime
        {
            // This 30, and the 60 used by BeforeDepartureTime, apply until a value is stored;
            // after that, the stored value wins.
            get { return AppSettings.GetValueOrDefault(nameof(BeforeArrivalTime), 30); }
            set { AppSettings.AddOrUpdateValue(nameof(BeforeArrivalTime), value); }
        }

        public int BeforeDepartureTime
        {
            get { return AppSettings.GetValueOrDefault(nameof(BeforeDepartureTime), 60); }
            set { AppSettings.AddOrUpdateValue(nameof(BeforeDepartureTime), value); }
        }

        public string NotificationSound
        {
            get { return AppSettings.GetValueOrDefault(nameof(NotificationSound), "Glass"); }
            set { AppSettings.AddOrUpdateValue(nameof(NotificationSound), value); }
        }

        public EAppColorTheme Scheme
        {
            get { return AppSettings.GetValueOrDefault(nameof(Scheme), EAppColorTheme.Original); }
            set { AppSettings.AddOrUpdateValue(nameof(Scheme), value); }
        }

        public string FlightIDForSharing
        {
            // Null until an id is stored, so every caller has to handle a missing id.
            get { return AppSettings.GetValueOrDefault<string>(nameof(FlightIDForSharing), null); }
            set { AppSettings.AddOrUpdateValue(nameof(FlightIDForSharing), value); }
        }

        /// <summary>
        /// Every setter has already written its value.
        /// </summary>
        public Task SaveAsync()
        {
            return Task.CompletedTask;
        }
    }
}
