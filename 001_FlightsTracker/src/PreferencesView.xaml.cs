/*
 * Page whose content is defined entirely by its paired XAML markup.
 */
namespace FlightsTracker
{
	public partial class PreferencesView : BaseContentPage
	{	
		public PreferencesView ()
		{
			// Loads the XAML-declared controls; must run before they are used.
			InitializeComponent ();
		}
	}
}
