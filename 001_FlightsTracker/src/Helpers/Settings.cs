// Helpers/Settings.cs
using FlightsTracker.Resources.Strings;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
namespace FlightsTracker.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Platform settings store, read on every access.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        private const string SettingsKey = "settings_key";
        /// <summary>
        /// GeneralSettings returns this when nothing has been stored under the key.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        #endregion

        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                // Values persist on the device under "settings_key"; renaming that key leaves
                // earlier stored values unread.
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }
    }
}
