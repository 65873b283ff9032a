using Plugin.Geolocator.Abstractions;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
    public interface ILocationService
    {
        /// <summary>
        /// Errors such as denied permission come back in AOResult, not as exceptions.
        /// </summary>
        Task<AOResult<Position>> GetCurrentLocationAsync();
    }
}
