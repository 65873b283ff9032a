using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FlightsTracker
{
    public partial class HelpPage : ContentPage
    {
        // Initialises all different layouts via Xaml doc 
        public HelpPage()
        {
            // Builds the page from HelpPage.xaml, whose x:Class must stay FlightsTracker.HelpPage.
            InitializeComponent();
        }
    }
}
