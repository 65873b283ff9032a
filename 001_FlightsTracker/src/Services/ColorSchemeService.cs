/*
 * Keeps three prebuilt theme tables that map resource keys to values: Color objects, image-name
 * strings and one EAppColorTheme entry. ChangeColorScheme picks a table and copies it into
 * Application.Current.Resources one entry at a time, so anything that reads those keys from the
 * application resources afterwards gets the new theme's values. The constructor only builds the
 * tables and applies none of them. The field _currentAppColorTheme remembers the last theme
 * requested, so asking for the same theme again does nothing.
 */
using System.Collections.Generic;
using FlightsTracker.Enums;
using Xamarin.Forms;

namespace FlightsTracker.Services
{
    public class ColorSchemeService : IColorSchemeService
    {
        /// <summary>
        /// This starts at the enum's default value, the member equal to 0. As a result, a first
        /// request for that same member returns early and writes no resources.
        /// </summary>
        private EAppColorTheme _currentAppColorTheme;

        /// <summary>
        /// All three tables hold the same 53 keys: 32 colors, 20 image names and
        /// CurrentAppColorScheme. SetColorScheme only overwrites the keys it is given, so a key
        /// added to one table but not the others would keep the previous theme's value after a
        /// switch. Add every new key to all three tables.
        /// </summary>
        private IDictionary<string, object> _originalAppColorTheme;
        private IDictionary<string, object> _darkAppColorTheme;
        private IDictionary<string, object> _lightAppColorTheme;

        public ColorSchemeService()
        {
            // Only builds the tables. The application's resources are untouched until
            // ChangeColorScheme is called with a theme that differs from the current one.
            InitAppColorScheme();
        }

        /// <summary>
        /// Compares the request with the remembered theme, copies the matching table into the
        /// application resources, and then records the request. Example: Original, then Dark, then
        /// Dark again writes all 53 keys twice, and the third call returns at the first check.
        /// </summary>
        public void ChangeColorScheme(EAppColorTheme usedColorScheme)
        {
            if (_currentAppColorTheme == usedColorScheme)
            {
                return;
            }

            switch (usedColorScheme)
            {
                case EAppColorTheme.Original:
                    // If this table were null, nothing would be written, yet the theme would still
                    // be recorded below, so a later request for it would return early.
                    if (_originalAppColorTheme != null)
                    {
                        SetColorScheme(_originalAppColorTheme);
                    }
                    break;
                case EAppColorTheme.Dark:
                    if (_darkAppColorTheme != null)
                    {
                        SetColorScheme(_darkAppColorTheme);
                    }
                    break;
                case EAppColorTheme.Light:
                    if (_lightAppColorTheme != null)
                    {
                        SetColorScheme(_lightAppColorTheme);
                    }
                    break;
                // A value outside the three known members throws before _currentAppColorTheme is
                // updated, so the remembered theme stays as it was.
                default:
                    throw new System.Exception("Unknow app color Scheme!");
            }

            // This is reached only after a known case has been handled, which makes the recorded
            // theme match the last table applied, or the last one attempted when its table was
            // null.
            _currentAppColorTheme = usedColorScheme;
        }

        /// <summary>
        /// Each collection initializer calls Add, so a repeated key within one table throws
        /// ArgumentException and the constructor fails. Values are typed as object because colors,
        /// image-name strings and an enum share one dictionary.
        /// </summary>
        private void InitAppColorScheme()
        {
            // In this table, the image names carry no prefix. The CurrentAppColorScheme entry lets
            // resource consumers read which theme is active.
            _originalAppColorTheme = new Dictionary<string, object>
            {
                {"LightCardColor", Color.FromHex("#cdc2ff")},
                { "BackgroundColor", Color.FromHex("#211541")},
                { "CardBackgroundColor", Color.FromHex("#ffffff")},
                { "DarkCardColor", Color.FromHex("#6369d1")},
                { "TrackedFlightCountColor", Color.FromHex("#cdc2ff")},
                { "ButtonTextColor", Color.FromHex("#ffffff")},
                { "HeaderLabelColor", Color.FromHex("#484289")},
                { "ProgressBarEmptyColor", Color.FromHex("#4e3c7a")},
                { "TabbarBgColor", Color.FromHex("#211541")},
                { "ActiveIconColor", Color.FromHex("#60e1e0")},
                { "NotActiveIconColor", Color.FromHex("#4e3c7a")},
                { "SearchCardBackground", Color.FromHex("#635b86")},
                { "TabbarFixedColor", Color.FromHex("#211541")},
                { "AccentColor", Color.FromHex("#60e1e0")},
                { "EntryPlaceholderColor", Color.FromHex("#cfcdd9")},
                { "EntryTextColor", Color.FromHex("#6369d1")},
                { "LightColor", Color.FromHex("#cdc2ff")},
                { "DarkColor", Color.FromHex("#6369d1")},
                { "StatusColor", Color.FromHex("#60e1e0")},
                { "ButtonTrackColor", Color.FromHex("#60e1e0")},
                { "TrackBackgroundColor", Color.FromHex("#ffffff")},
                { "DarkCardSearchColor", Color.FromHex("#342759")},
                { "DataPikerColor", Color.FromHex("#cdc2ff")},
                { "ThreeHourColor", Color.FromHex("#60e1e0")},
                { "CellColor", Color.FromHex("#342759")},
                { "TextOnCellColor", Color.FromHex("#cdc2ff")},
                { "TextLittelPreferencesColor", Color.FromHex("#7c71af")},
                { "NavigationBarTitleColor", Color.FromHex("#cdc2ff")},
                { "PopUpTopColor", Color.FromHex("#6369d1")},
                { "PopUpTextColor", Color.FromHex("#6369d1")},
                { "PopUpBackgroundColor", Color.FromHex("#ffffff")},
                { "ToastColor", Color.FromHex("#6369d1")},

                {"NoFlightsTracked", "illustration_no_flights_tracked"},
                {"WatchWorldMap", "watch_world_map"},
                {"PlaneStatus", "flight_card_plane_status"},
                {"Close", "close"},
                {"Calendar", "calendar_set_date"},
                {"ErrorNotFoundFlight", "error_no_flights_found"},
                {"SwithDestination", "switch_destination_names"},
                {"ClockSource", "clock_set_time"},
                {"SettingsPreferencesSource", "settings_preferences"},
                {"SettingsPushNotificationsSource", "settings_push_notifications"},
                {"SettingsAboutUsSource", "settings_about_us"},
                {"SettingsHelpSource", "settings_help"},
                {"SettingsContactUsSource", "settings_contact_us"},
                {"SettingsChangeColorSchemeSource", "settings_color_scheme"},
                {"SettingsArrowSource", "arrow_next"},
                {"PreferencesSource", "illustration_preferences"},
                {"ArrowBackSource", "arrow_back"},
                {"IllustrationShareSource", "illustration_share_to_faceboook"},
                {"AboutUsSource", "illustration_about_us"},
                {"UnlockProSource", "illustration_unlock_premium"},

                { "CurrentAppColorScheme", EAppColorTheme.Original}
            };

            // Same keys as the Original table. The image names mostly add a dark_ prefix, but not
            // in every case, so each name is written out in full rather than derived.
            _darkAppColorTheme = new Dictionary<string, object>
            {
                {"LightCardColor", Color.FromHex("#60e1e0")},
                { "BackgroundColor", Color.FromHex("#0d1321")},
                { "CardBackgroundColor", Color.FromHex("#2f4049")},
                { "DarkCardColor", Color.FromHex("#ffffff")},
                { "TrackedFlightCountColor", Color.FromHex("#60e1e0")},
                { "ButtonTextColor", Color.FromHex("#ffffff")},
                { "HeaderLabelColor", Color.FromHex("#ffffff")},
                { "ProgressBarEmptyColor", Color.FromHex("#2f3635")},
                { "TabbarBgColor", Color.FromHex("#0d1321")},
                { "ActiveIconColor", Color.FromHex("#60e1e0")},
                { "NotActiveIconColor", Color.FromHex("#3c4343")},
                { "SearchCardBackground", Color.FromHex("#575757")},
                { "TabbarFixedColor", Color.FromHex("#0d1321")},
                { "AccentColor", Color.FromHex("#60e1e0")},
                { "EntryPlaceholderColor", Color.FromHex("#D5D7D7")},
                { "EntryTextColor", Color.FromHex("#2f4049")},
                { "LightColor", Color.FromHex("#60e1e0")},
                { "DarkColor", Color.FromHex("#ffffff")},
                { "StatusColor", Color.FromHex("#ffffff")},
                { "ButtonTrackColor", Color.FromHex("#60e1e0")},
                { "TrackBackgroundColor", Color.FromHex("#2f3f49")},
                { "DarkCardSearchColor", Color.FromHex("#1F242E")},
                { "DataPikerColor", Color.FromHex("#60e1e0")},
                { "ThreeHourColor", Color.FromHex("#ffffff")},
                { "CellColor", Color.FromHex("#1F242E")},
                { "TextOnCellColor", Color.FromHex("#60e1e0")},
                { "TextLittelPreferencesColor", Color.FromHex("#2f6b6a")},
                { "NavigationBarTitleColor", Color.FromHex("#60e1e0")},
                { "PopUpTopColor", Color.FromHex("#60e1e0")},
                { "PopUpTextColor", Color.FromHex("#ffffff")},
                { "PopUpBackgroundColor", Color.FromHex("#2f3f49")},
                { "ToastColor", Color.FromHex("#2f4049")},

                {"NoFlightsTracked", "dark_illustration_no_flights_tracked"},
                {"WatchWorldMap", "dark_watch_world_map"},
                {"PlaneStatus", "dark_flight_card_plane_status"},
                {"Close", "dark_close"},
                {"Calendar", "dark_calendar_set_date"},
                {"ErrorNotFoundFlight", "dark_flights_error"},
                {"SwithDestination", "dark_switch_destination_names"},
                {"ClockSource", "dark_clock_set_time"},
                {"SettingsPreferencesSource", "dark_settings_preferences"},
                {"SettingsPushNotificationsSource", "dark_settings_push_notifications"},
                {"SettingsAboutUsSource", "dark_settings_about_us"},
                {"SettingsHelpSource", "dark_settings_help"},
                {"SettingsContactUsSource", "dark_settings_contact_us"},
                {"SettingsChangeColorSchemeSource", "dark_settings_color_scheme"},
                {"SettingsArrowSource", "dark_arrow_next"},
                {"PreferencesSource", "dark_illustration_preferences"},
                {"ArrowBackSource", "dark_arrow_back"},
                {"IllustrationShareSource", "dark_illustration_share_to_facebook"},
                {"AboutUsSource", "dark_illustration_about_us"},
                {"UnlockProSource", "dark_illustration_unlock_premium"},

                { "CurrentAppColorScheme", EAppColorTheme.Dark}
            };

            // Same keys again. The image names mostly add a light_ prefix, and each is likewise
            // written out in full, because a name cannot be built from another table's entry.
            _lightAppColorTheme = new Dictionary<string, object>
            {
                {"LightCardColor", Color.FromHex("#6c698d")},
                { "BackgroundColor", Color.FromHex("#ffffff")},
                { "CardBackgroundColor", Color.FromHex("#eef1ff")},
                { "DarkCardColor", Color.FromHex("#6369d1")},
                { "TrackedFlightCountColor", Color.FromHex("#6369d1")},
                { "ButtonTextColor", Color.FromHex("#ffffff")},
                { "HeaderLabelColor", Color.FromHex("#6369d1")},
                { "ProgressBarEmptyColor", Color.FromHex("#ffffff")},
                { "TabbarBgColor", Color.FromHex("#ffffff")},
                { "ActiveIconColor", Color.FromHex("#6369d1")},
                { "NotActiveIconColor", Color.FromHex("#cad1ff")},
                { "SearchCardBackground", Color.FromHex("#003FFF")},
                { "TabbarFixedColor", Color.FromHex("#c6d4ff")},
                { "AccentColor", Color.FromHex("#6369d1")},
                { "EntryPlaceholderColor", Color.FromHex("#dce1fc")},
                { "EntryTextColor", Color.FromHex("#6369d1")},
                { "LightColor", Color.FromHex("#6c698d")},
                { "DarkColor", Color.FromHex("#6369d1")},
                { "StatusColor", Color.FromHex("#6369d1")},
                { "ButtonTrackColor", Color.FromHex("#6369d1")},
                { "TrackBackgroundColor", Color.FromHex("#eff1ff")},
                { "DarkCardSearchColor", Color.FromHex("#C6D4FF")},
                { "DataPikerColor", Color.FromHex("#6369d1")},
                { "ThreeHourColor", Color.FromHex("#f9f8f8")},
                { "CellColor", Color.FromHex("#EDF2FF")},
                { "TextOnCellColor", Color.FromHex("#6369d1")},
                { "TextLittelPreferencesColor", Color.FromHex("#a4a7cc")},
                { "NavigationBarTitleColor", Color.FromHex("#6369d1")},
                { "PopUpTopColor", Color.FromHex("#6369d1")},
                { "PopUpTextColor", Color.FromHex("#6369d1")},
                { "PopUpBackgroundColor", Color.FromHex("#ffffff")},
                { "ToastColor", Color.FromHex("#6369d1")},

                {"NoFlightsTracked", "light_illustration_no_flights_tracked"},
                {"WatchWorldMap", "light_watch_world_map"},
                {"PlaneStatus", "light_flight_card_plane_status"},
                {"Close", "light_close"},
                {"Calendar", "light_calendar_set_date"},
                {"ErrorNotFoundFlight", "light_flights_error"},
                {"SwithDestination", "light_switch_destination_names"},
                {"ClockSource", "light_clock_set_time"},
                {"SettingsPreferencesSource", "light_settings_preferences"},
                {"SettingsPushNotificationsSource", "light_settings_push_notifications"},
                {"SettingsAboutUsSource", "light_settings_about_us"},
                {"SettingsHelpSource", "light_settings_help"},
                {"SettingsContactUsSource", "light_settings_contact_us"},
                {"SettingsChangeColorSchemeSource", "light_settings_color_scheme"},
                {"SettingsArrowSource", "light_arrow_next"},
                {"PreferencesSource", "light_illustration_preferences"},
                {"ArrowBackSource", "light_arrow_back"},
                {"IllustrationShareSource", "light_illustration_share_to_facebook"},
                {"AboutUsSource", "light_illustration_about_us"},
                {"UnlockProSource", "light_illustration_unlonk_premium"},

                { "CurrentAppColorScheme", EAppColorTheme.Light}
            };
        }

        /// <summary>
        /// The Resources indexer adds a key that is missing and replaces one that is present. Keys
        /// not in this table are left exactly as they were, and Application.Current must already
        /// exist when this runs.
        /// </summary>
        private void SetColorScheme(IDictionary<string, object> colorScheme)
        {
            foreach (var colorConfig in colorScheme)
            {
                Application.Current.Resources[colorConfig.Key] = colorConfig.Value;
            }
        }
    }
}
