/*
 * Shows a no-internet toast when a service result's exception text mentions
 * System.Net.WebException. Exception.ToString includes inner exceptions, so a wrapped WebException
 * also matches.
 */
using FlightsTracker.Resources.Strings;
using FlightsTracker.Services;

namespace FlightsTracker
{
    public class BaseViewModel : ObservableObject
    {
        public void CheckInternetConnection<T>(AOResult<T> resultOfTask, IToastService toastService)
        {
            if (resultOfTask != null && resultOfTask.Exception != null && resultOfTask.Exception.ToString().Contains("System.Net.WebException"))
            {
                toastService.SendToastAsync(Strings.ErrorTitle, Strings.NoInternetConnection);
            }

        }
    }
}
