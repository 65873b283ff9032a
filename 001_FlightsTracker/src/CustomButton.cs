/*
 * Button subclass that currently adds nothing to the Xamarin.Forms Button.
 */
using Xamarin.Forms;

namespace FlightsTracker
{
    public class CustomButton : Button
    {
        public CustomButton()
        {
            
        }
    }
}
