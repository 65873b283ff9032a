/*
 * Builds a list cell that shows one flight as a rounded card with three rows. The top row is the
 * flight number. The middle row is a three-column grid: departure airport, then plane image and
 * status, then arrival airport. The bottom row holds departure date, times and arrival date,
 * overlaid in one cell. Texts bind by property name to the cell's binding context. Colors are
 * attached as dynamic resources, so they follow later resource changes. Font sizes are read once
 * from the application resources through StyleManager while the cell is being built.
 */
using System.Reflection;
using FlightsTracker.Helpers;
using FlightsTracker.Resources.Strings;
using NControl.Controls;
using FlightsTracker.Converters;
using Xamarin.Forms;

namespace FlightsTracker.Cells
{
    /// <summary>
    /// List cell whose whole visual tree is built in the constructor and assigned to View; no state
    /// is read back after construction.
    /// </summary>
    public class FlightInfoCell : ViewCell
    {
        Label _airportFromAbbreviationLabel;
        Label _airportToAbbreviationLabel;

        /// <summary>
        /// Layout is built bottom-up: labels, then the stacks and grids that hold them, then the
        /// card frame, and last the outer grid assigned to View.
        /// </summary>
        public FlightInfoCell()
        {
            // Holds the card's visible content; it is later stacked over the rounded frame in the
            // same grid cell, so this padding insets the text from the frame's edges.
            var mainLayoutFrameContent = new StackLayout
            {
                Padding = new Thickness(16),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var flightNumberTitleLabel = new Label
            {
                Text = Strings.FlightNumber,
                FontSize = StyleManager.GetAppResource<double>("FontSize_15")
            };
            // SetDynamicResource, unlike the font-size lookup, keeps listening to the resource
            // key, so swapping "LightCardColor" repaints the existing cells.
            flightNumberTitleLabel.SetDynamicResource(Label.TextColorProperty, "LightCardColor");

            var flightNumberLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_15")
            };
            flightNumberLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            // Resolved against the binding context when the cell is given a row item; the item is
            // expected to expose FlightNumber.
            flightNumberLabel.SetBinding(Label.TextProperty, "FlightNumber");

            var flightNumberLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { flightNumberTitleLabel, flightNumberLabel },
                HorizontalOptions = LayoutOptions.Center
            };

            _airportFromAbbreviationLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_18"),
                HorizontalTextAlignment = TextAlignment.Start,
            };
            _airportFromAbbreviationLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            _airportFromAbbreviationLabel.SetBinding(Label.TextProperty, "AirportFromAbbreviation");

            var airportFromFullNameLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_12"),
                HorizontalTextAlignment = TextAlignment.Start,
            };
            airportFromFullNameLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            airportFromFullNameLabel.SetBinding(Label.TextProperty, "AirportFromFullName");

            var airportFromLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { _airportFromAbbreviationLabel, airportFromFullNameLabel }
            };

            _airportToAbbreviationLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_18"),
                HorizontalTextAlignment = TextAlignment.End,
            };
            _airportToAbbreviationLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            _airportToAbbreviationLabel.SetBinding(Label.TextProperty, "AirportToAbbreviation");

            var airportToFullNameLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_12"),
                HorizontalTextAlignment = TextAlignment.End,
            };
            airportToFullNameLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            airportToFullNameLabel.SetBinding(Label.TextProperty, "AirportToFullName");

            var airportToLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { _airportToAbbreviationLabel, airportToFullNameLabel }
            };

            var planeStatusImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            // The image source comes from a resource key, not from the row item, so every cell
            // shows whatever "PlaneStatus" currently holds.
            planeStatusImage.SetDynamicResource(Image.SourceProperty, "PlaneStatus");

            var statusLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_11"),
            };
            statusLabel.SetBinding(Label.TextProperty, "Status");
            // The same Status value drives both the text and, through StatusToTextColorConverter,
            // its color.
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("Status", converter: new StatusToTextColorConverter()));

            var statusLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { planeStatusImage, statusLabel }
            };

            // Star widths are proportional: 0.4/0.2/0.4 of a 300-wide grid gives columns of 120,
            // 60 and 120.
            var airportsGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star)},
                }
            };
            airportsGrid.Children.Add(airportFromLayout, 0, 0);
            // Spans columns 0 up to 3 (exclusive), so the status stack covers the full row and
            // centers on the whole width, overlapping the airport stacks rather than staying in
            // the 20% middle column.
            airportsGrid.Children.Add(statusLayout, 0, 3, 0, 1);
            // Column 2 with End text alignment keeps the arrival airport flush right, mirroring
            // the departure side.
            airportsGrid.Children.Add(airportToLayout, 2, 0);

            var departureDateLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_11"),
            };
            departureDateLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            departureDateLabel.SetBinding(Label.TextProperty, "DepartureDate");

            var departureTimeLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_14")
            };
            departureTimeLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            departureTimeLabel.SetBinding(Label.TextProperty, "ScheduledTimeGateDeparture");

            var arrivalTimeLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_14")
            };
            arrivalTimeLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            arrivalTimeLabel.SetBinding(Label.TextProperty, "ScheduledTimeGateArrival");

            var timeSeparatorLabel = new Label
            {
                Text = "-",
                FontSize = StyleManager.GetAppResource<double>("FontSize_14")
            };
            timeSeparatorLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");

            var timesLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { departureTimeLabel, timeSeparatorLabel, arrivalTimeLabel }
            };

            var arrivalDateLabel = new Label
            {
                FontSize = StyleManager.GetAppResource<double>("FontSize_11"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            arrivalDateLabel.SetDynamicResource(Label.TextColorProperty, "DarkCardColor");
            arrivalDateLabel.SetBinding(Label.TextProperty, "ArrivalDate");

            // One star column and one auto row: all three children below go into cell 0,0 and
            // overlap. The departure date sits at the default start, the times stack centers, and
            // EndAndExpand pushes the arrival date to the right edge.
            var datesGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }},
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto}}
            };
            datesGrid.Children.Add(departureDateLabel, 0, 0);
            datesGrid.Children.Add(timesLayout, 0, 0);
            datesGrid.Children.Add(arrivalDateLabel, 0, 0);

            mainLayoutFrameContent.Children.Add(flightNumberLayout);
            mainLayoutFrameContent.Children.Add(airportsGrid);
            mainLayoutFrameContent.Children.Add(datesGrid);

            // InputTransparent lets taps pass through the background frame to the cell.
            var mainLayoutFrame = new RoundCornerView
            {
                Padding = new Thickness(15),
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 5
            };
            mainLayoutFrame.SetDynamicResource(VisualElement.BackgroundColorProperty,"CardBackgroundColor");

            // Both children share the single cell; the frame is listed first, so it is drawn
            // beneath the content. The padding has no bottom side, so spacing between stacked
            // cards comes from the 19 on top.
            var mainLayout = new Grid
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16,19,16,0),
                Children =
                {
                    mainLayoutFrame, mainLayoutFrameContent
                }
            };

            View = mainLayout;

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        string GetProperty(object obj, string propName)
        {
            string result = string.Empty;
            if (obj != null)
            {
                var type = obj.GetType();
                var propInfo = type.GetRuntimeProperty(propName);
                if (propInfo != null)
                {
                    result = propInfo.GetValue(obj) as string;
                }
            }

            return result;
        }
    }
}
