/*
 * Makes any content tappable by attaching one TapGestureRecognizer in the constructor, which
 * forwards each tap to the bound Command along with CommandParameter.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    /// <summary>
    /// A content view that runs Command with CommandParameter when tapped.
    /// </summary>
    public class ClickableContentView : ContentView
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ClickableContentView));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ClickableContentView));

        public ClickableContentView()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // Runs only when a command is bound and its CanExecute returns true; with no
                // command bound, the tap is ignored.
                if (Command?.CanExecute(CommandParameter) == true)
                {
                    Command.Execute(CommandParameter);
                }
            };
            GestureRecognizers.Add(tap);
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
