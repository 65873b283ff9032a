/*
 * Result codes for adding a track; ITrackService.AddTrackAsync returns one of these.
 */
namespace FlightsTracker.Enum
{
    public enum EAddingTrackStatus
    {
        Success,
        MaxTwo,
        MaxThree,
        NotActive
    }
}
