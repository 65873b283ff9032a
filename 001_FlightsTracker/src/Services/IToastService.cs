/*
 * Shows a toast from a title and a message, awaited as a Task.
 */
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
    public interface IToastService
    {
        Task SendToastAsync(string title, string message);
    }
}
