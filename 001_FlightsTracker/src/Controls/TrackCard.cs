/*
 * Shows one flight's status as a card. The constructor builds a three-column, six-row grid of
 * labels, a plane image and a track button, with colours and the image taken from dynamic
 * resources. Each change of the FlightStatus bindable property goes through OnPropertyChanged to
 * OnFlightStatusChanged. That method reads only the first entry of FlightStatuses and fills the
 * labels through value converters. Dates first pass through ConvertToLocalTime, which gets the
 * airport's regional time from a resolved zone info service. Any exception while filling is sent
 * to ErrorsTracker, so labels set before the failure keep their new text and the rest keep their
 * old text.
 */
using FlightsTracker.Converters;
using FlightsTracker.Models;
using FlightsTracker.Resources.Strings;
using FlightsTracker.Services;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class TrackCard : ContentView
    {
        #region Variables

        private Label _flightLabel;
        private Label _flightID;
        private Label _dateValueLeft;
        private Label _dateValueRight;
        private Label _airportFromAbbreviation;
        private Label _airportToAbbreviation;
        private Label _airportFromFullName;
        private Label _airportToFullName;
        private Image _planeImage;
        private Label _planeStatus;
        private Label _firstTimeZoneFromAbbreviation;
        private Label _secondTimeZoneFromAbbreviation;
        private Label _firstTimeZoneToAbbreviation;
        private Label _secondTimeZoneToAbbreviation;
        private Label _firstTimeZoneFromValue;
        private Label _secondTimeZoneFromValue;
        private Label _firstTimeZoneToValue;
        private Label _secondTimeZoneToValue;
        /// <summary>
        /// Defaults to null with a one-way binding mode. Setting it is the only trigger that
        /// refills the card's labels, by way of the OnPropertyChanged override.
        /// </summary>
        public static readonly BindableProperty FlightStatusProperty = BindableProperty.Create("FlightStatus", typeof(FlightStatusResponse), typeof(TrackCard), null, BindingMode.OneWay);
        /// <summary>
        /// The button binds the property name as a path, so the command is resolved on the button's
        /// inherited BindingContext.
        /// </summary>
        public static readonly BindableProperty TrackFlightCommandProperty = BindableProperty.Create("TrackFlightCommand", typeof(ICommand), typeof(TrackCard), null, BindingMode.OneWay);

        #endregion

        #region Constructor

        public TrackCard()
        {
            BackgroundColor = Color.Transparent;

            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            // The star widths are 1.2 : 0.6 : 1.2, out of 3.0 in total. The two outer columns take
            // 40% each and the middle plane column takes 20%.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });

            // The row heights add up to 5.45 stars. For example, the airport row gets 1.5 / 5.45 ≈
            // 27.5% of the height and the button row gets 1.53 / 5.45 ≈ 28%.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.7, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.5, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.77, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.35, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.53, GridUnitType.Star) });

            // Must run before the stack layouts below, because they read the label fields this
            // call creates; otherwise they would receive null fields.
            InitPrivateView();

            // Pairs the static "flight number" caption with the flight ID that
            // OnFlightStatusChanged fills in, spaced 5 units apart.
            var flightNumberStackLayout = GetStackLayoutWithToLabel(_flightLabel, _flightID, StackOrientation.Horizontal, new Thickness(16, 0, 0, 0), 5);
            flightNumberStackLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;

            var departureTimeStackLayout = new ContentView { Content = _dateValueLeft, Padding = new Thickness(16, 0, 0, 0), VerticalOptions = LayoutOptions.EndAndExpand };
            var arrivalTimeStackLayout = new ContentView { Content = _dateValueRight, Padding = new Thickness(0, 0, 16, 0), VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand };

            var departureAirportCodeStackLayout = GetStackLayoutWithToLabel(_airportFromAbbreviation, _airportFromFullName, StackOrientation.Vertical, new Thickness(5, 0));
            departureAirportCodeStackLayout.VerticalOptions = LayoutOptions.Center;

            var arrivalAirportCodeStackLayout = GetStackLayoutWithToLabel(_airportToAbbreviation, _airportToFullName, StackOrientation.Vertical, new Thickness(5, 0));
            arrivalAirportCodeStackLayout.VerticalOptions = LayoutOptions.Center;

            var planeStackLayout = GetStackLayoutWithToLabel(_planeImage, _planeStatus, StackOrientation.Vertical, new Thickness(0, 0, 0, 0));

            var firstTimeZoneFromLayout = GetStackLayoutWithToLabel(_firstTimeZoneFromAbbreviation, _firstTimeZoneFromValue, StackOrientation.Horizontal, new Thickness(8, 0), 5);
            // The second time zone rows pair their abbreviation with a new empty Label rather than
            // one of the value fields.
            var secondTimeZoneFromLayout = GetStackLayoutWithToLabel(_secondTimeZoneFromAbbreviation, new Label(), StackOrientation.Horizontal, new Thickness(8, 0));
            var firstTimeZoneToLayout = GetStackLayoutWithToLabel(_firstTimeZoneToAbbreviation, _firstTimeZoneToValue, StackOrientation.Horizontal, new Thickness(8, 0), 5);
            var secondTimeZoneToLayout = GetStackLayoutWithToLabel(_secondTimeZoneToAbbreviation, new Label(), StackOrientation.Horizontal, new Thickness(8, 0));

            var trackButton = new Button
            {
                Text = Strings.TrackFlight,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                BorderRadius = 11,
                WidthRequest = 153,
                HeightRequest = 46,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // A dynamic resource lets a theme or resource dictionary change restyle the button at
            // run time without rebuilding the card.
            trackButton.SetDynamicResource(BackgroundColorProperty, "ButtonTrackColor");
            trackButton.SetBinding(Button.CommandProperty, TrackFlightCommandProperty.PropertyName);

            var demoBox = new BoxView();
            // This box spans the whole grid as the card's background colour.
            demoBox.SetDynamicResource(BoxView.BackgroundColorProperty,"TrackBackgroundColor");

            // The arguments are left, right, top and bottom, with right and bottom exclusive, so
            // this covers columns 0–2 and rows 0–5. The box is added first, which draws it beneath
            // every later child.
            grid.Children.Add(demoBox, 0, 3, 0, 6);
            // Spans all three columns of row 0.
            grid.Children.Add(flightNumberStackLayout, 0, 3, 0, 1);
            // Row 1 holds departure, plane and arrival side by side, one per column.
            grid.Children.Add(departureAirportCodeStackLayout, 0, 1, 1, 2);
            grid.Children.Add(planeStackLayout, 1, 2, 1, 2);
            grid.Children.Add(arrivalAirportCodeStackLayout, 2, 3, 1, 2);
            grid.Children.Add(firstTimeZoneFromLayout, 0, 1, 2, 3);
            grid.Children.Add(secondTimeZoneFromLayout, 0, 1, 3, 4);
            grid.Children.Add(firstTimeZoneToLayout, 2, 3, 2, 3);
            grid.Children.Add(secondTimeZoneToLayout, 2, 3, 3, 4);
            // Row 4, the thinnest at 0.35 stars, holds the formatted departure and arrival dates,
            // pushed to the bottom by EndAndExpand.
            grid.Children.Add(departureTimeStackLayout, 0, 1, 4, 5);
            grid.Children.Add(arrivalTimeStackLayout, 2, 3, 4, 5);
            // The button spans all three columns of the last row.
            grid.Children.Add(trackButton, 0, 3, 5, 6);

            Content = grid;
        }

        #endregion

        #region Properties

        public FlightStatusResponse FlightStatus
        {
            get { return (FlightStatusResponse)GetValue(FlightStatusProperty); }
            set { SetValue(FlightStatusProperty, value); }
        }

        public ICommand TrackFlightCommand
        {
            get { return (ICommand)GetValue(TrackFlightCommandProperty); }
            set { SetValue(TrackFlightCommandProperty, value); }
        }

        #endregion

        #region Methods 

        /// <summary>
        /// Runs for every property change on the view. The name check limits the refill to
        /// FlightStatus changes only.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == FlightStatusProperty.PropertyName)
            {
                OnFlightStatusChanged(FlightStatus);
            }
        }

        /// <summary>
        /// Creates every label field with its font size, alignment and colour resource. Only the
        /// caption labels and STD/STA get fixed text here; the others start empty until flight data
        /// arrives.
        /// </summary>
        private void InitPrivateView()
        {
            // Font sizes in points: 15 for main values, 11 for secondary details such as dates and
            // full airport names, and 18 for the time zone captions.
            var generalSize = 15;
            var flightInfoSize = 11;
            var timeZoneSize = 18;
            var emptyText = "";

            _flightLabel = GetCustomLabel(Strings.FlightNumber, generalSize, LayoutOptions.Center, LayoutOptions.Start);
            _flightLabel.SetDynamicResource(Label.TextColorProperty, "LightColor");

            _flightID = GetCustomLabel(emptyText, generalSize, LayoutOptions.Center, LayoutOptions.Start);
            _flightID.SetDynamicResource(Label.TextColorProperty, "DarkColor");

            _dateValueLeft = GetCustomLabel(emptyText, flightInfoSize, LayoutOptions.Center, LayoutOptions.Start);
            _dateValueLeft.SetDynamicResource(Label.TextColorProperty, "DarkColor");
            _dateValueRight = GetCustomLabel(emptyText, flightInfoSize, LayoutOptions.Center, LayoutOptions.Start);
            _dateValueRight.SetDynamicResource(Label.TextColorProperty, "DarkColor");

            _airportFromAbbreviation = GetCustomLabel(emptyText, generalSize, LayoutOptions.End, LayoutOptions.Center);
            _airportFromAbbreviation.SetDynamicResource(Label.TextColorProperty, "DarkColor");
            _airportToAbbreviation = GetCustomLabel(emptyText, generalSize, LayoutOptions.End, LayoutOptions.Center);
            _airportToAbbreviation.SetDynamicResource(Label.TextColorProperty, "DarkColor");

            _airportFromFullName = GetCustomLabel(emptyText, flightInfoSize, LayoutOptions.Start, LayoutOptions.Center);
            _airportFromFullName.SetDynamicResource(Label.TextColorProperty, "LightColor");
            _airportToFullName = GetCustomLabel(emptyText, flightInfoSize, LayoutOptions.Start, LayoutOptions.Center);
            _airportToFullName.SetDynamicResource(Label.TextColorProperty, "LightColor");

            _planeImage = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.EndAndExpand };
            // The plane image comes from a dynamic resource rather than a file name, so it follows
            // the active resource dictionary.
            _planeImage.SetDynamicResource(Image.SourceProperty, "PlaneStatus");

            // This label gets no colour resource because OnFlightStatusChanged sets its TextColor
            // from the converted status text.
            _planeStatus = GetCustomLabel(emptyText, flightInfoSize, LayoutOptions.StartAndExpand, LayoutOptions.Center);
            _planeStatus.HorizontalTextAlignment = TextAlignment.Center;

            _firstTimeZoneFromAbbreviation = GetCustomLabel(Strings.STD, timeZoneSize, LayoutOptions.CenterAndExpand, LayoutOptions.Start);
            _firstTimeZoneFromAbbreviation.SetDynamicResource(Label.TextColorProperty, "LightColor");
            // Starts empty and keeps the empty text, because nothing in this class changes it.
            _secondTimeZoneFromAbbreviation = GetCustomLabel("", timeZoneSize, LayoutOptions.StartAndExpand, LayoutOptions.Start);
            _secondTimeZoneFromAbbreviation.SetDynamicResource(Label.TextColorProperty, "LightColor");

            _firstTimeZoneToAbbreviation = GetCustomLabel(Strings.STA, timeZoneSize, LayoutOptions.CenterAndExpand, LayoutOptions.Start);
            _firstTimeZoneToAbbreviation.SetDynamicResource(Label.TextColorProperty, "LightColor");
            _secondTimeZoneToAbbreviation = GetCustomLabel("", timeZoneSize, LayoutOptions.StartAndExpand, LayoutOptions.Start);
            _secondTimeZoneToAbbreviation.SetDynamicResource(Label.TextColorProperty, "LightColor");

            _firstTimeZoneFromValue = GetCustomLabel(emptyText, generalSize, LayoutOptions.CenterAndExpand, LayoutOptions.EndAndExpand);
            _firstTimeZoneFromValue.SetDynamicResource(Label.TextColorProperty, "DarkColor");
            _secondTimeZoneFromValue = GetCustomLabel(emptyText, generalSize, LayoutOptions.StartAndExpand, LayoutOptions.EndAndExpand);
            _secondTimeZoneFromValue.SetDynamicResource(Label.TextColorProperty, "DarkColor");

            _firstTimeZoneToValue = GetCustomLabel(emptyText, generalSize, LayoutOptions.CenterAndExpand, LayoutOptions.EndAndExpand);
            _firstTimeZoneToValue.SetDynamicResource(Label.TextColorProperty, "DarkColor");
            _secondTimeZoneToValue = GetCustomLabel(emptyText, generalSize, LayoutOptions.StartAndExpand, LayoutOptions.EndAndExpand);
            _secondTimeZoneToValue.SetDynamicResource(Label.TextColorProperty, "DarkColor");
        }

        /// <summary>
        /// Wraps any two views, not only labels, in a StackLayout, with zero spacing unless a value
        /// is given. Each view passed here is added as a child, so each field is passed only once.
        /// </summary>
        private StackLayout GetStackLayoutWithToLabel(View firstLabel, View secondLabel, StackOrientation orientation, Thickness padding, double spacing = 0)
        {
            StackLayout stackLayout = new StackLayout
            {
                Orientation = orientation,
                Spacing = spacing,
                Padding = padding,
                Children = { firstLabel, secondLabel }
            };
            return stackLayout;
        }

        /// <summary>
        /// Builds a plain Label from the given text, size and alignment. Callers add colours
        /// afterwards with SetDynamicResource.
        /// </summary>
        private Label GetCustomLabel(string defaultText, double fontSize, LayoutOptions verticalOptions, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                VerticalOptions = verticalOptions,
                HorizontalOptions = horizontalOptions,
                Text = defaultText,
                FontSize = fontSize

            };
        }

        private void OnFlightStatusChanged(FlightStatusResponse flightStatus)
        {
            // A null status returns early and leaves the card showing its previous values.
            if (flightStatus == null)
            {
                return;
            }

            try
            {
                // Only the first flight is shown. An empty list throws ArgumentOutOfRangeException
                // and a null list throws NullReferenceException, and the catch below handles both
                // before any label changes.
                var flightStatusAtIndex = flightStatus.FlightStatuses[0];

                _flightID.Text = flightStatusAtIndex.flightNumber;

                var dateFormatByStringConverter = new DateFormatByStringConverter();
                // Chain: the raw dateLocal string is converted by ConvertToLocalTime into
                // "yyyy/MM/ddTHH:mm:ss" text or an empty string. The date converter then formats
                // that text. If the converter returns null, ToString throws into the catch.
                _dateValueLeft.Text = dateFormatByStringConverter.Convert(ConvertToLocalTime(flightStatusAtIndex.departureDate.dateLocal, flightStatusAtIndex.DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString();
                _dateValueRight.Text = dateFormatByStringConverter.Convert(ConvertToLocalTime(flightStatusAtIndex.arrivalDate.dateLocal, flightStatusAtIndex.ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString();

                _airportFromAbbreviation.Text = flightStatusAtIndex.departureAirportFsCode;
                _airportToAbbreviation.Text = flightStatusAtIndex.arrivalAirportFsCode;
                _airportFromFullName.Text = flightStatusAtIndex.DepartureAirport.name;
                _airportToFullName.Text = flightStatusAtIndex.ArrivalAirport.name;

                var flightStatusConverter = new FlightStatusConverter();
                // The raw status value is turned into display text with the invariant culture.
                _planeStatus.Text = flightStatusConverter.Convert(flightStatusAtIndex.status, null, null, CultureInfo.InvariantCulture).ToString();

                var statusToTextColorConverter = new StatusToTextColorConverter();
                // The colour is derived from the displayed text rather than the raw status, so
                // this converter must accept the FlightStatusConverter's output. The cast that
                // follows throws into the catch if anything other than a Color comes back.
                var textColor = statusToTextColorConverter.Convert(_planeStatus.Text, null, null, CultureInfo.InvariantCulture);
                _planeStatus.TextColor = (Color)textColor;

                var timeFormatByStringConverter = new TimeFormatByStringConverter();
                // Uses the same local-time string as the date row, but passes it through the time
                // converter to show only the time part.
                _firstTimeZoneFromValue.Text = timeFormatByStringConverter.Convert(ConvertToLocalTime(flightStatusAtIndex?.departureDate?.dateLocal, flightStatusAtIndex.DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString();
                // The second time zone values always get the fixed text "--".
                _secondTimeZoneFromValue.Text = "--";

                _firstTimeZoneToValue.Text = timeFormatByStringConverter.Convert(ConvertToLocalTime(flightStatusAtIndex?.arrivalDate?.dateLocal, flightStatusAtIndex.ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString();
                _secondTimeZoneToValue.Text = "--";
            }
            catch (Exception e)
            {
                // Execution continues after reporting, so a failure part-way leaves the labels
                // partly updated.
                ErrorsTracker.TrackError(e, e.Message);
            }
        }

        /// <summary>
        /// Returns the time in the given zone as "yyyy/MM/ddTHH:mm:ss", or an empty string if the
        /// input does not parse, the zone is null or empty, or the service returns
        /// default(DateTime). Downstream converters therefore receive empty text instead of an
        /// exception.
        /// </summary>
        private string ConvertToLocalTime(string dateTime, string timeZone)
        {
            DateTime parsedDateTime;
            // Parsing uses the current culture, and a null dateTime simply fails the parse.
            if (DateTime.TryParse(dateTime, out parsedDateTime))
            {
                if (!String.IsNullOrEmpty(timeZone))
                {
                    // clean timeZone; replace ":" with empty string;
                    timeZone = timeZone.Replace(":", "");

                    // The service is resolved from the app container on every call, including
                    // twice per date field during one refill.
                    var zoneInfoService = App.Resolve<IZoneInfoService>();
                    var convertedTime = zoneInfoService.GetZoneOffset(parsedDateTime, timeZone);

                    // The service signals a failed lookup with default(DateTime), which is
                    // DateTime.MinValue. That value is mapped to an empty string rather than
                    // shown.
                    if (convertedTime == default(DateTime))
                    {
                        return String.Empty;
                    }
                    // The "T" is copied literally and "/" is the current culture's date separator.
                    // A time of 9:05:00, for example, gives "T09:05:00" after the date part.
                    return convertedTime.ToString("yyyy/MM/ddTHH:mm:ss");
                }
            }

            return String.Empty;
        }


        #endregion
    }
}
