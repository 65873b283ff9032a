/*
 * Asynchronously asks for the distance between a current and a travelling latitude/longitude pair,
 * returning an AOResult around DistanceMatrixResponse.
 */
using System.Threading.Tasks;
using FlightsTracker.Models;

namespace FlightsTracker.Services
{
    public interface IDistanceService
    {
        Task<AOResult<DistanceMatrixResponse>> GetDistanceBetweenTwoPointAsync(double currentLat, double currentLon,
            double travelingLat, double travelingLon);
    }
}
