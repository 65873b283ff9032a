/*
 * Xamarin.Forms page whose constructor only loads its XAML-defined layout.
 */
using FlightsTracker.Resources.Strings;
using Xamarin.Forms;

namespace FlightsTracker
{
    public partial class PushNotificationsView : BaseContentPage
    {
        public PushNotificationsView()
        {
            // Generated from the paired XAML; builds the declared elements.
            InitializeComponent();
        }
    }
}
