/*
 * Code-behind of a page whose content comes from XAML through InitializeComponent.
 */
using Xamarin.Forms;

namespace FlightsTracker
{
	public partial class MainView : BaseContentPage
	{
		public MainView()
		{
			InitializeComponent();
		}
	}
}
