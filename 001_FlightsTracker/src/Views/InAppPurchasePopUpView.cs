/*
 * Builds in code the card pop-up for the ad-removal purchase. It is a 288 by 318 card holding a
 * grid with a colored top strip, a header image, two text labels and an unlock button bound to the
 * view model's unlock command. Colors and the image come from dynamic resources, so they follow
 * whatever resources are current. Closing the card runs the view model's back command, so the
 * purchase result travels back through navigation.
 */
using System.Threading.Tasks;
using NControl.Controls;
using Prism.Mvvm;
using Xamarin.Forms;
using FlightsTracker.Controls;
using FlightsTracker.ViewModels;
using FlightsTracker.Resources.Strings;

namespace FlightsTracker.Views
{
    public class InAppPurchasePopUpView : CardPage
    {
        public InAppPurchasePopUpView()
        {
            // Prism autowiring sets the matching view model as the binding context, and the
            // command binding below depends on it.
            ViewModelLocator.SetAutowireViewModel(this, true);

            // Requested card size, 288 wide by 318 high.
            RequestedHeight = 318;
            RequestedWidth = 288;

            HasShaddow = false;

            var cardContent = new Grid()
            {
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            cardContent.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopUpBackgroundColor");

            #region Layouts

            // The first two rows are fixed at 54 and 90. The three star rows share the rest in the
            // ratio 0.2 : 0.24 : 0.32. With the full 318, that leaves 174, split as about 45.8,
            // 54.9 and 73.3.
            cardContent.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(54, GridUnitType.Absolute)
            });

            cardContent.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(90, GridUnitType.Absolute)
            });

            cardContent.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(0.2, GridUnitType.Star)
            });

            cardContent.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(0.24, GridUnitType.Star)
            });

            cardContent.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(0.32, GridUnitType.Star)
            });

            // Columns split 0.1 : 0.8 : 0.1, so content sits in the middle 80%, about 230 of 288.
            cardContent.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.1, GridUnitType.Star)
            });

            cardContent.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.8, GridUnitType.Star)
            });

            cardContent.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.1, GridUnitType.Star)
            });

            #endregion

            #region Top View

            var topView = new BoxView();
            topView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopUpTopColor");
            #endregion

            #region Header Image

            var headerImage1st = new Image();
            headerImage1st.SetDynamicResource(Image.SourceProperty, "UnlockProSource");

            var headerContent = new ContentView
            {
                Padding = new Thickness(0, 5, 0, 0),
                Content = headerImage1st
            };
            #endregion

            #region Labels

            var watchAlltrackeLabel = new Label() { Text = Strings.WantUnlock, FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            watchAlltrackeLabel.SetDynamicResource(Label.TextColorProperty, "PopUpTextColor");

            var watchAlltrackeLabel2nd = new Label() { Text = Strings.BuyThird, FontSize = 15, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            watchAlltrackeLabel2nd.SetDynamicResource(Label.TextColorProperty, "PopUpTextColor");
            #endregion

            #region Unlock button

            var unlockButton = new Button()
            {
                WidthRequest = 221,
                HeightRequest = 46,
                Text = Strings.UnlockBtn,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                BorderRadius = 11
            };
            unlockButton.SetDynamicResource(Button.BackgroundColorProperty, "PopUpTopColor");
            // Binds by path name, so the command resolves from the autowired
            // InAppPurchasePopUpViewModel.
            unlockButton.SetBinding(Button.CommandProperty, nameof(InAppPurchasePopUpViewModel.UnlockFlightsTrackerProCommand));
            #endregion

            #region Set cells

            // This overload takes left, right, top and bottom as exclusive bounds. The strip spans
            // all three columns of row 0, and the header image spans rows 0 to 1 in the middle
            // column, drawn over the strip.
            cardContent.Children.Add(topView, 0, 3, 0, 1);
            cardContent.Children.Add(headerContent, 1, 2, 0, 2);
            cardContent.Children.Add(watchAlltrackeLabel, 1, 2, 2, 3);
            // This overload takes column then row: the second label goes in the middle column of
            // row 3, and the button in row 4.
            cardContent.Children.Add(watchAlltrackeLabel2nd, 1, 3);
            cardContent.Children.Add(unlockButton, 1, 4);
            #endregion

            Content = cardContent;

        }

        /// <summary>
        /// Does not call the base close. It hands closing to the view model's BackCommand, which
        /// navigates back with isBuySuccess.
        /// </summary>
        public async override Task CloseAsync()
        {
            if (BindingContext is InAppPurchasePopUpViewModel bindingContext)
            {
                // Execute returns without waiting for the navigation to finish.
                bindingContext.BackCommand?.Execute(null);
            }
        }
    }
}
