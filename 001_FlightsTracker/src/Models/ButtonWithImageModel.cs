/*
 * A plain data holder that pairs a button's title text with an image source string.
 */
namespace FlightsTracker.Models
{
	public class ButtonWithImageModel
	{
		public string Title { get; set; }
		public string SourceWithImage { get; set; }
	}
}
