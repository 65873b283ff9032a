/*
 * Plays a named file, stops playback and sets a loop count.
 */
namespace FlightsTracker.Services
{
    public interface IPlayerService
    {
        void Play(string fileName);
        void Stop();
        void SetNumberOfLoops(int loops);
    }
}
