/*
 * Page derived from BaseContentPage whose constructor only loads its XAML-defined layout.
 */
using FlightsTracker.Resources.Strings;
using Xamarin.Forms;

namespace FlightsTracker
{
    public partial class SettingsView : BaseContentPage
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
