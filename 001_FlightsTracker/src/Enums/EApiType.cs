/*
 * Two API kinds, Aware and Stats; Aware is the default value 0.
 */
namespace FlightsTracker.Enums
{
    public enum EApiType
    {
		Aware,
		Stats
    }
}
