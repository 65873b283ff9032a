/*
 * Builds the page from its XAML, then sets its padding to zero.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;

namespace FlightsTracker
{
	public partial class FlightInfoView : BaseContentPage
	{
		public FlightInfoView ()
		{
			InitializeComponent();
			// Runs last, so it overrides padding set by the XAML or the base page.
			this.Padding = new Thickness(0);
		}
	}
}
