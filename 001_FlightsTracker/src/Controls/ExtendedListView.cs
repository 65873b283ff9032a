/*
 * List view that turns item taps into a bindable command, passing the tapped item as the command
 * parameter.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class ExtendedListView : ListView
    {
		public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(propertyName: nameof(TappedCommand), returnType: typeof(ICommand), declaringType: typeof(ExtendedListView), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public ExtendedListView()
        {
            // With a command set, the selection is cleared after running it, so no row stays
            // highlighted and the same row can be tapped again; without a command, the tap only
            // selects as usual.
            ItemTapped += (sender, e) =>
            {
                if (TappedCommand != null)
                {
                    TappedCommand?.Execute(e.Item);
                    SelectedItem = null;
                }
            };
        }

        public ICommand TappedCommand
        {
            get
            {
                return (ICommand)GetValue(TappedCommandProperty);
            }
            set
            {
                SetValue(TappedCommandProperty, value);
            }
        }
    }
}
