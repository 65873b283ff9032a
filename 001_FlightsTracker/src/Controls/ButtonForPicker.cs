/*
 * Wraps a Picker whose bindings point back at this control, so ItemsSource, SelectedIndex and
 * EnablePicker pass straight through to it. A change to either ItemsSource or SelectedIndex runs
 * OnSelectionChanged, which copies the chosen item's text into DisplayedValue. DisplayedValue is
 * two-way, so a page can bind to the text that is shown.
 */
using System.Collections;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    /// <summary>
    /// A picker drawn as a button. Picking an item sets SelectedIndex, and DisplayedValue shows the
    /// item picked.
    /// </summary>
    public class ButtonForPicker : ContentView
    {
        public static readonly BindableProperty DisplayedValueProperty =
            BindableProperty.Create(nameof(DisplayedValue), typeof(string), typeof(ButtonForPicker), null, BindingMode.TwoWay);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(ButtonForPicker), null, propertyChanged: OnSelectionChanged);

        public static readonly BindableProperty EnablePickerProperty =
            BindableProperty.Create(nameof(EnablePicker), typeof(bool), typeof(ButtonForPicker), true);

        /// <summary>
        /// Starts at -1, meaning no selection, so DisplayedValue stays null until an index is
        /// chosen.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ButtonForPicker), -1, BindingMode.TwoWay, propertyChanged: OnSelectionChanged);

        public ButtonForPicker()
        {
            var picker = new Picker { BindingContext = this };
            picker.SetBinding(Picker.ItemsSourceProperty, nameof(ItemsSource));
            // Two-way, so a choice made in the native picker flows back into SelectedIndex and
            // runs OnSelectionChanged.
            picker.SetBinding(Picker.SelectedIndexProperty, nameof(SelectedIndex), BindingMode.TwoWay);
            picker.SetBinding(IsEnabledProperty, nameof(EnablePicker));
            // A dynamic resource, so the text colour follows any run-time change of
            // TextOnCellColor.
            picker.SetDynamicResource(Picker.TextColorProperty, "TextOnCellColor");
            Content = picker;
        }

        public string DisplayedValue
        {
            get { return (string)GetValue(DisplayedValueProperty); }
            set { SetValue(DisplayedValueProperty, value); }
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool EnablePicker
        {
            get { return (bool)GetValue(EnablePickerProperty); }
            set { SetValue(EnablePickerProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        private static void OnSelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ButtonForPicker)bindable;
            // Works whichever property is set first: an index set before its list, or a list too
            // short for the index, leaves DisplayedValue unchanged rather than cleared. For
            // example, SelectedIndex 2 with a two-item list does nothing.
            if (control.ItemsSource != null && control.SelectedIndex >= 0 && control.SelectedIndex < control.ItemsSource.Count)
            {
                // A null item gives a null DisplayedValue.
                control.DisplayedValue = control.ItemsSource[control.SelectedIndex]?.ToString();
            }
        }
    }
}
