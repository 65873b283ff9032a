/*
 * Page that only loads its XAML-declared layout when constructed.
 */
using Xamarin.Forms;

namespace FlightsTracker
{
    public partial class ContactUsView : BaseContentPage
    {
        public ContactUsView()
        {
            InitializeComponent();
        }
    }
}
