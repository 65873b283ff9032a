/*
 * Builds a tappable row of a left image, a label and a right image in a three-column grid, wrapped
 * in a ClickableContentView that carries a command. The constructor creates every child once. It
 * binds each child by name to the control's own bindable properties and sets that child's
 * BindingContext to the control itself. So later assignments to LeftImageSource, ButtonName,
 * RightImageSource or Command update the children without rebuilding them. Colors and font size
 * come from dynamic resource keys rather than fixed values.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class CustomBtn : ContentView
    {
        /// <summary>
        /// All four properties default to BindingMode.TwoWay, so a binding on them also writes back
        /// to its source when the control's value changes.
        /// </summary>
        public static readonly BindableProperty LeftImageSourceProperty = BindableProperty.Create("LeftImageSource",
            typeof(string), typeof(CustomBtn), default(string), BindingMode.TwoWay, null, null);

        public static readonly BindableProperty ButtonNameProperty = BindableProperty.Create("ButtonName", typeof(string),
            typeof(CustomBtn), default(string), BindingMode.TwoWay, null, null);

        public static readonly BindableProperty RightImageSourceProperty = BindableProperty.Create("RightImageSource",
            typeof(string), typeof(CustomBtn), default(string), BindingMode.TwoWay, null, null);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand),
            typeof(CustomBtn), default(ICommand), BindingMode.TwoWay, null, null);

        public CustomBtn()
        {
            // Dynamic resources are looked up by key in the resource dictionaries and re-applied
            // if that resource is replaced, so the background follows theme changes at run time.
            SetDynamicResource(BackgroundColorProperty, "CellColor");
            // Star widths split the width left after 17 units of padding on each side: on a
            // 360-wide row, 326 remain, giving columns of about 32.6, 260.8 and 32.6.
            var grid = new Grid
            {
                Padding = new Thickness(17, 0),
                HeightRequest = 50,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(0.1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(0.8, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(0.1, GridUnitType.Star)}
                }
            };

            Image imageLeft = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            imageLeft.SetBinding(Image.SourceProperty, LeftImageSourceProperty.PropertyName);
            // Pointing the child's BindingContext at the control makes the path LeftImageSource
            // resolve against this control's property, not against a context inherited from the
            // page.
            imageLeft.BindingContext = this;
            Label label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            label.SetBinding(Label.TextProperty, ButtonNameProperty.PropertyName);
            label.SetDynamicResource(Label.TextColorProperty, "TextOnCellColor");
            label.SetDynamicResource(Label.FontSizeProperty, "FontSize_15");
            label.BindingContext = this;
            Image imageRigt = new Image
            {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.EndAndExpand
            };
            imageRigt.SetBinding(Image.SourceProperty, RightImageSourceProperty.PropertyName);
            imageRigt.BindingContext = this;
            // Children.Add(view, column, row) puts the left image, label and right image in
            // columns 0, 1 and 2 of the single row.
            grid.Children.Add(imageLeft, 0, 0);
            grid.Children.Add(label, 1, 0);
            grid.Children.Add(imageRigt, 2, 0);

            ClickableContentView clickableView = new ClickableContentView();
            // Command reaches the clickable wrapper through the same self-context binding used for
            // the images and label.
            clickableView.SetBinding(ClickableContentView.CommandProperty, CommandProperty.PropertyName);
            clickableView.BindingContext = this;
            clickableView.Content = grid;
            // The parameter is the button instance itself, so a shared command receives this
            // CustomBtn rather than its binding context.
            clickableView.CommandParameter = this;

            // The wrapper, holding the grid, becomes the whole visible content of the control.
            Content = clickableView;
        }

        public string LeftImageSource
        {
            get { return (string) GetValue(LeftImageSourceProperty); }
            set { SetValue(LeftImageSourceProperty, value); }
        }

        public string ButtonName
        {
            get { return (string) GetValue(ButtonNameProperty); }
            set { SetValue(ButtonNameProperty, value); }
        }

        public string RightImageSource
        {
            get { return (string) GetValue(RightImageSourceProperty); }
            set { SetValue(RightImageSourceProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
