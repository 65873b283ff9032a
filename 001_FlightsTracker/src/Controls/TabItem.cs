/*
 * A plain holder that pairs two views, ButtonView and View, and has no behaviour of its own.
 */
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class TabItem
    {
		public View ButtonView { get; set; }
		public View View { get; set; }
    }
}
