// Stand-in for Acr.UserDialogs (not served): alerts and confirmations open on the screen stand-in
// and wait for the user's answer there; the loading indicator shows while it is held.
using System;
using System.Threading;
using System.Threading.Tasks;
using Stubs;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>The platform hands its application in; the screen stand-in needs nothing of it.</summary>
        public static void Init(object application)
        {
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            return Screen.Ask("alert", Join(title, message), okText ?? "Ok");
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return ConfirmAsync(new ConfirmConfig { Message = message, Title = title, OkText = okText ?? "Ok", CancelText = cancelText ?? "Cancel" }, cancelToken);
        }

        public async Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var answer = await Screen.Ask("confirm", Join(config.Title, config.Message), config.OkText, config.CancelText);
            return answer == config.OkText;
        }

        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            Screen.Show("loading", title ?? "...");
            return new Hide();
        }

        static string Join(string title, string message)
        {
            return string.IsNullOrEmpty(title) ? message : title + ": " + message;
        }

        class Hide : IDisposable
        {
            /// <summary>
            /// Disposing hides nothing, so the loading text stays shown; in Acr.UserDialogs
            /// disposing this handle hides the indicator.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
