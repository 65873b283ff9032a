/*
 * A tappable view that toggles an integer flag between 0 and 1, swaps its icon to match and raises
 * OnChecked after each tap. The tap recognizer sits on the view itself, while the image and its
 * layout are input-transparent so that taps reach it. setCheck sets the flag and icon from code
 * without raising OnChecked.
 */
using System;
using Xamarin.Forms;

namespace FlightsTracker
{
    public class CheckBox : ContentView
    {
        /// <summary>
        /// A public delegate field rather than an event: it stays null until assigned, so the call
        /// below is null-checked.
        /// </summary>
        public EventHandler OnChecked;
        public int isChecked
        {
            get;
            set;
        }
        Image image;

        public CheckBox()
        {
            image = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Source = ImageSource.FromFile("unchecked_icon.png"),
				InputTransparent = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };


            var checkTapGestureRecognizer = new TapGestureRecognizer();
            checkTapGestureRecognizer.Tapped += OnCheckedFunction;
            GestureRecognizers.Add(checkTapGestureRecognizer);

            this.Content = new StackLayout
            {
                Children = { image },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true // <- this is key
            };
        }


        void OnCheckedFunction(object sender, EventArgs e)
        {
            // Maps 0 to 1 and 1 to 0; a value set elsewhere, such as 3, becomes 2 and shows the
            // unchecked icon.
            isChecked = Math.Abs(isChecked - 1);

            if (isChecked == 1)
            {
                image.Source = ImageSource.FromFile("checked_icon.png");
            }
            else
            {
                image.Source = ImageSource.FromFile("unchecked_icon.png");
            }

            if (OnChecked != null) { OnChecked(this, new EventArgs()); }
        }

        /// <summary>
        /// Any value other than 1 shows the unchecked icon, and no handler is called.
        /// </summary>
        public void setCheck(int arg)
        {
            isChecked = arg;

            if (isChecked == 1)
            {
                image.Source = ImageSource.FromFile("checked_icon.png");
            }
            else
            {
                image.Source = ImageSource.FromFile("unchecked_icon.png");
            }
        }
    }
}
