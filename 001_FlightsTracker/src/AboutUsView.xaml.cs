/*
 * Page code-behind whose constructor builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace FlightsTracker
{
	public partial class AboutUsView : BaseContentPage
	{
		public AboutUsView()
		{
			InitializeComponent();
		}
	}
}
