namespace FlightsTracker
{
    public partial class SearchView : BaseContentPage
    {
        public SearchView()
        {
            // Loads the XAML layout; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
