/*
 * Asynchronous ad display: ShowVideoAdAsync yields a bool, while ShowAsync yields no value.
 */
using System.Threading.Tasks;

namespace FlightsTracker
{
    public interface IAdService
    {
        Task ShowAsync();
        Task<bool> ShowVideoAdAsync();
    }
}
