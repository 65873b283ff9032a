/*
 * Builds a fixed-size popup card, inside a 288x345 request, that offers sharing to Facebook. Prism
 * auto-wires its view model, and the share button's command binds to that view model's
 * ShareCommand. A bold letter label is laid over the button and shifted horizontally whenever the
 * button's X changes, so it tracks the button's position. Closing is handed to the view model's
 * BackCommand.
 */
using System.Threading.Tasks;
using NControl.Controls;
using Prism.Mvvm;
using System.Windows.Input;
using Xamarin.Forms;
using System.ComponentModel;
using FlightsTracker.Resources.Strings;
using FlightsTracker.ViewModels;
namespace FlightsTracker.Views
{
    public class SharingView : CardPage
    { 
        public static readonly BindableProperty ShareCommandProperty = BindableProperty.Create(
             nameof(ShareCommand), typeof(ICommand), typeof(SharingView));

        public ICommand ShareCommand
        {
            get { return (ICommand)GetValue(ShareCommandProperty); }
            set { SetValue(ShareCommandProperty, value); }
        }

        private Label _logoFbText;

        public SharingView()
        {
            // Prism resolves and assigns the view model as BindingContext; CloseAsync and the
            // button's command binding both depend on that context.
            ViewModelLocator.SetAutowireViewModel(this, true);

            RequestedHeight = 345;
            RequestedWidth = 288;
            HasShaddow = false;

            // Absolute rows take 54 and 90 first; the star rows split what is left in ratio
            // .2:.5:.32:.05. For a grid 345 tall, the remaining 201 gives about 38, 94, 60 and 9.
            // Columns .11:.88:.11 of 288 give 28.8, 230.4 and 28.8.
            var grid = new Grid()
            {
                Padding = 0, ColumnSpacing = 0, RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(54, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(90, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(.2, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(.5, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(.32, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(.05, GridUnitType.Star) },
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(.11, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(.88, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(.11, GridUnitType.Star) },
                }
            };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopUpBackgroundColor");

            var topBox = new BoxView();
            topBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopUpTopColor");

            var illustration = new Image();
            illustration.SetDynamicResource(Image.SourceProperty, "IllustrationShareSource");
            var illustrationView = new ContentView { Padding = new Thickness(0, 5, 0, 0),
                Content = illustration
            };

            var titleLabel = new Label()
            {
                Text = Strings.NotificationSoundPopUpTitle,
                FontSize = 20, FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PopUpTextColor");

            var descriptionLabel = new Label() {
                Text = Strings.NotificationSoundPopUpDescription,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center };
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PopUpTextColor");

            var shareBtn = new Button()
            {
                Text = Strings.ShareToFacebook,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                BorderRadius = 11,
                WidthRequest = 180,
                HeightRequest = 46,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Subscribed before the button is added to the grid, so the first layout pass that
            // sets X already repositions the letter label.
            shareBtn.PropertyChanged += ShareBtn_PropertyChanged;

            var bottomBox = new BoxView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            _logoFbText = new Label(){Text = Strings.FacebookFirstLetter,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                InputTransparent = true,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 19 
            };

            shareBtn.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopUpTopColor");
            // The binding resolves against the inherited binding context, the view model, not
            // against this page's own ShareCommand property.
            shareBtn.SetBinding(Button.CommandProperty, new Binding("ShareCommand"));

            grid.Children.Add(topBox, 0, 3, 0, 1);
            // Spans rows 0–1 of the middle column, so the illustration starts over the colored top
            // band and extends into the 90-high row.
            grid.Children.Add(illustrationView, 1, 2, 0, 2);
            grid.Children.Add(titleLabel, 1, 2);
            grid.Children.Add(descriptionLabel, 1, 3);
            grid.Children.Add(shareBtn, 1, 4);
            // Same cell as the button and added after it, so it is drawn on top; being
            // InputTransparent, taps on the letter still reach the button.
            grid.Children.Add(_logoFbText, 1, 4);
            grid.Children.Add(bottomBox, 1, 5);

            Content = grid;
        }

        /// <summary>
        /// Acts only when the context is a SharingViewModel, and then only if BackCommand is set;
        /// otherwise closing does nothing.
        /// </summary>
        public override async Task CloseAsync()
        {
            if (BindingContext is SharingViewModel)
            {
                (BindingContext as SharingViewModel).BackCommand?.Execute(null);
            }
        }


        private void ShareBtn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only X changes are handled; other property notifications from the button are
            // ignored.
            if (e.PropertyName == VisualElement.XProperty.PropertyName)
            {
                var button = (Button)sender;
                if (button != null)
                {
                    if (button != null)
                    {
                        // The label starts at its cell's left edge, so it is translated by the
                        // button's X minus twice the content spacing, plus 4 on iOS and 0 on
                        // Android and Windows Phone. For example, X 25 and spacing 10 give 25 - 20
                        // + 4 = 9 on iOS.
                        _logoFbText.TranslationX = button.X - button.ContentLayout.Spacing * 2 + Device.OnPlatform(4, 0, 0);
                    }
                }
            }
        }
    }
}
