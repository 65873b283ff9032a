/*
 * Gets the current Position asynchronously, wrapped in AOResult; the using alias ties Position to
 * the Plugin.Geolocator type.
 */
using Plugin.Geolocator.Abstractions;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
    using Position = Plugin.Geolocator.Abstractions.Position;
    public interface ILocationService
    {
        Task<AOResult<Position>> GetCurrentLocationAsync();
    }
}
