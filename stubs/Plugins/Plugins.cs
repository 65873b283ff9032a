// Stand-ins for Plugin.Settings, Plugin.Geolocator, Plugin.Permissions, Plugin.Messaging and
// Plugin.Toasts (not served), with the members FlightsTracker calls. Settings last between runs in
// a file in the app's data folder; the GPS position comes from the GPS_POSITION setting
// ("lat,lon"); permissions are granted; mail and toasts show on the screen stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Plugin.Messaging;
using Plugin.Permissions.Abstractions;
using Plugin.Settings.Abstractions;
using Stubs;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            readonly object _gate = new object();

            static string FilePath => Screen.DataFile("settings.json");

            Dictionary<string, string> Load()
            {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }

            public T GetValueOrDefault<T>(string key, T defaultValue)
            {
                lock (_gate)
                {
                    return Load().TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : defaultValue;
                }
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                lock (_gate)
                {
                    var values = Load();
                    values[key] = JsonConvert.SerializeObject(value);
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                    return true;
                }
            }
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new SettingGeolocator();

        class SettingGeolocator : IGeolocator
        {
            public double DesiredAccuracy { get; set; }
            public bool IsGeolocationAvailable => true;
            public bool IsGeolocationEnabled => true;

            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                // The timeout, token, includeHeading and DesiredAccuracy are ignored and the
                // position comes from the GPS_POSITION environment variable, unlike
                // Plugin.Geolocator, which waits for a fix from the device.
                var parts = (Environment.GetEnvironmentVariable("GPS_POSITION") ?? "40.7580,-73.9855").Split(',');
                return Task.FromResult(new Position
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
                });
            }
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new Granted();

        class Granted : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var result = new Dictionary<Permission, PermissionStatus>();
                foreach (var permission in permissions)
                {
                    result[permission] = PermissionStatus.Granted;
                }
                return Task.FromResult(result);
            }

            /// <summary>
            /// This returns true without opening anything, unlike Plugin.Permissions, which opens
            /// the app's settings page.
            /// </summary>
            public bool OpenAppSettings()
            {
                return true;
            }
        }
    }
}

namespace Plugin.Messaging
{
    public class EmailMessage
    {
        public string To;
        public string Subject;
        public string Body;
    }

    public class EmailMessageBuilder
    {
        readonly EmailMessage _message = new EmailMessage();

        public EmailMessageBuilder To(string to)
        {
            _message.To = to;
            return this;
        }

        public EmailMessageBuilder Subject(string subject)
        {
            _message.Subject = subject;
            return this;
        }

        public EmailMessageBuilder Body(string body)
        {
            _message.Body = body;
            return this;
        }

        public EmailMessage Build()
        {
            return _message;
        }
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }

        void SendEmail(EmailMessage email);
    }

    public class CrossMessaging
    {
        public static CrossMessaging Current { get; } = new CrossMessaging();

        public IEmailTask EmailMessenger { get; } = new ScreenEmail();

        class ScreenEmail : IEmailTask
        {
            public bool CanSendEmail => true;

            public void SendEmail(EmailMessage email)
            {
                Screen.Show("mail", $"to {email.To}, subject \"{email.Subject}\": {email.Body}");
            }
        }
    }
}

namespace Plugin.Toasts
{
    public interface INotificationOptions
    {
        string Title { get; }
        string Description { get; }
    }

    public class NotificationOptions : INotificationOptions
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public interface INotificationResult
    {
    }

    public interface IToastNotificator
    {
        Task<INotificationResult> Notify(INotificationOptions options);
    }
}
