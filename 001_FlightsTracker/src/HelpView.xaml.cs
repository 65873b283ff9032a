/*
 * Code-behind for a page whose constructor just loads its XAML-declared layout.
 */
namespace FlightsTracker
{
    public partial class HelpView : BaseContentPage
    {
        public HelpView()
        {
            InitializeComponent();
        }
    }
}
