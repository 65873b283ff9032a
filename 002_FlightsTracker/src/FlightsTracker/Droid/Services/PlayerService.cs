using Android.Media;
using FlightsTracker.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Droid.Services.PlayerService))]
namespace FlightsTracker.Droid.Services
{
	/// <summary>
	/// Plays the named alarm sound through the media player, one sound at a time.
	/// </summary>
	public class PlayerService : IPlayerService
	{
		MediaPlayer _player;
		int _loops;

		public void Play(string fileName)
		{
			Stop();
			_player = MediaPlayer.Create(Forms.Context, fileName);
			_player.Looping = _loops != 0;
			_player.Start();
		}

		public void Stop()
		{
			_player?.Stop();
			_player = null;
		}

		public void SetNumberOfLoops(int loops)
		{
			_loops = loops;
		}
	}
}
