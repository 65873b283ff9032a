/*
 * Declares an attached bindable property, TabColor, that can be stored on any Page. Extension
 * methods read and write it. Its type is a nullable Color whose default is null, so a page that
 * never had it set reports null.
 */
using Xamarin.Forms;

namespace FlightsTracker.Extension
{
    public static class BottomBarPageExtension
    {
        public static readonly BindableProperty TabColorProperty =
            BindableProperty.CreateAttached("TabColor", typeof(Color?), typeof(Page), default(Color?));

        public static void SetTabColor(this Page page, Color? color)
        {
            page.SetValue(TabColorProperty, color);
        }

        public static Color? GetTabColor(this Page page)
        {
            return (Color?)page.GetValue(TabColorProperty);
        }
    }
}
