/*
 * Settings contract made of readable and writable properties plus SaveAsync, a separate awaited
 * step callers run after changing values through the setters.
 */
using FlightsTracker.Enums;
using System.Threading.Tasks;

namespace FlightsTracker
{
    public interface IAppSettingsService
    {
        bool ShareIsDone { get; set; }
        bool IsFreeApp { get; set; }
        /// <summary>
        /// Nullable, so a null counter stays distinct from a counter of zero.
        /// </summary>
        int? SearchesRemainingCounter { get; set; }
        bool IsAdDisabled { get; set; }
        bool IsTavelPageEnabled { get; set; }
        int BeforeArrivalTime { get; set; }
        int BeforeDepartureTime { get; set; }
        string NotificationSound { get; set; }
        /// <summary>
        /// Holds an EAppColorTheme, which offers Auto and None besides the named themes.
        /// </summary>
        EAppColorTheme Scheme { get; set; }
        string FlightIDForSharing { get; set; }

        Task SaveAsync();
    }
}
