/*
 * A typed wrapper over GetValue that casts the stored object to T; a mismatched T throws
 * InvalidCastException.
 */
using Xamarin.Forms;

namespace FlightsTracker.Extensions
{
    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T)bindableObject.GetValue(property);
        }
    }
}
