/*
 * Time picker subclass whose constructor is empty, adding no behavior of its own.
 */
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class CustomTimePicker : TimePicker
    {
        public CustomTimePicker()
        {
        }
    }
}
