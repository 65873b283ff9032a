/*
 * Builds a 56-unit-high grid in code, holding a title label and a left image wrapped in a
 * ClickableContentView so that tapping it runs LeftCommand. Each child binds to this control's own
 * properties. A page therefore sets LeftImage, LeftCommand and TitleLabel on the bar instead of
 * reaching into its children.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    /// <summary>
    /// The settings pages' top bar: a left image that runs LeftCommand, and the title.
    /// </summary>
    public class NavigationTopBar : ContentView
    {
        public static readonly BindableProperty LeftImageProperty =
            BindableProperty.Create(nameof(LeftImage), typeof(string), typeof(NavigationTopBar));

        public static readonly BindableProperty LeftCommandProperty =
            BindableProperty.Create(nameof(LeftCommand), typeof(ICommand), typeof(NavigationTopBar));

        public static readonly BindableProperty TitleLabelProperty =
            BindableProperty.Create(nameof(TitleLabel), typeof(string), typeof(NavigationTopBar));

        public NavigationTopBar()
        {
            var leftImage = new Image { BindingContext = this, HorizontalOptions = LayoutOptions.Start };
            leftImage.SetBinding(Image.SourceProperty, nameof(LeftImage));

            // Padding of 16 on the left and right makes the tap area wider than the image.
            var leftButton = new ClickableContentView { BindingContext = this, Content = leftImage, Padding = new Thickness(16, 0) };
            leftButton.SetBinding(ClickableContentView.CommandProperty, nameof(LeftCommand));

            var title = new Label { BindingContext = this, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, nameof(TitleLabel));
            // The colour and font size come from dynamic resources, so they follow a theme switch
            // at run time.
            title.SetDynamicResource(Label.TextColorProperty, "NavigationBarTitleColor");
            title.SetDynamicResource(Label.FontSizeProperty, "FontSize_18");

            // Both children share the grid's single cell, and leftButton is added after the title,
            // so it is drawn above it.
            Content = new Grid { HeightRequest = 56, Children = { title, leftButton } };
        }

        public string LeftImage
        {
            get { return (string)GetValue(LeftImageProperty); }
            set { SetValue(LeftImageProperty, value); }
        }

        public ICommand LeftCommand
        {
            get { return (ICommand)GetValue(LeftCommandProperty); }
            set { SetValue(LeftCommandProperty, value); }
        }

        public string TitleLabel
        {
            get { return (string)GetValue(TitleLabelProperty); }
            set { SetValue(TitleLabelProperty, value); }
        }
    }
}
