/*
 * Holds the state of one radio button: the bindable properties Checked, Text and TextColor, plus
 * an int Id that is not bindable. Every assignment to Checked notifies the CheckedChanged
 * handlers, and this is the only path by which BindableRadioGroup learns of a change.
 */
using System;
using FlightsTracker.Extensions;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class CustomRadioButton : View
    {
        public EventHandler<EventArgs<bool>> CheckedChanged;

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create<CustomRadioButton, bool>(p => p.Checked, false, BindingMode.OneWay);

        public bool Checked
        {
            get { return this.GetValue<bool>(CheckedProperty); }
            // Handlers run on every assignment, even when the value is unchanged, and receive the
            // bool as the event argument. For this reason CheckSelectedIndex tests !rad.Checked
            // before setting it, so the group is not notified again.
            set { SetValue(CheckedProperty, value); CheckedChanged?.Invoke(this, value); }
        }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create<CustomRadioButton, string>(p => p.Text, string.Empty, BindingMode.OneWay);
        // bindable property for Text

        public string Text
        {
            get { return this.GetValue<string>(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create<CustomRadioButton, Color>(p => p.TextColor, Color.Black, BindingMode.OneWay);
        // Bindable Property for TextColor

        public Color TextColor
        {
            get
            {
               return this.GetValue<Color>(TextColorProperty);
            }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// BindableRadioGroup sets this to the button's position in the group and compares it to
        /// SelectedIndex.
        /// </summary>
        public int Id { get; set; }
    }
}
