namespace FlightsTracker {
    
    /// <summary>
    /// ChangeColorSchemeView
    /// </summary>
    public partial class ChangeColorSchemeView : BaseContentPage {
        public ChangeColorSchemeView() {
            // Loads the page's XAML markup, so controls declared there exist only after this call.
            this.InitializeComponent();
        }
    }
}
