/*
 * Asynchronously shares a title, a description and a link to Facebook, returning a bool.
 */
using System.Threading.Tasks;

namespace FlightsTracker
{
    public interface IShareService
    {
        Task<bool> ShareContentOnFacebook(string title, string description, string link);
    }
}
