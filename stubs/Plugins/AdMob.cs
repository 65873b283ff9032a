// Stand-in for Xamarinos.AdMob.Forms (not served): the banner is a plain Forms view that the
// screen stand-in shows by name.
using Xamarin.Forms;

namespace Xamarinos.AdMob.Forms
{
    public class AdBanner : View
    {
    }
}
