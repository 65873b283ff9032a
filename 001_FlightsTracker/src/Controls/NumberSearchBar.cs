/*
 * Lays out a flight search card on a three-column grid with an airline autocomplete entry, a
 * numeric flight number entry, a date picker with a calendar icon and a departure/arrival radio
 * row. Every child takes this control as BindingContext and binds to its bindable properties.
 * Text, focus, date, list selection and the chosen direction therefore pass through this grid to
 * whatever binds to it. The radio row is fed a fixed two-item list. Children are added back to
 * front, so the translucent card lies under everything and a white strip lies under the flight
 * number entry.
 */
using FlightsTracker.Enums;
using FlightsTracker.Extensions;
using FlightsTracker.Models;
using FlightsTracker.Resources.Strings;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
	public class NumberSearchBar : Grid
	{
		/// <summary>
		/// Suggestions for the airline entry, passed straight to the AutoCompleteEntry's
		/// AutoTipsList binding.
		/// </summary>
		public readonly static BindableProperty AutoTipsListProperty =
			BindableProperty.Create(nameof(AutoTipsList), typeof(List<TextCellModel>), typeof(NumberSearchBar));

		/// <summary>
		/// Two-way, so text typed in the airline entry flows back to a bound source, and source
		/// changes show in the entry.
		/// </summary>
		public readonly static BindableProperty SearchEntryTextProperty =
			BindableProperty.Create(nameof(SearchEntryText), typeof(string), typeof(NumberSearchBar), null, BindingMode.TwoWay);

		public readonly static BindableProperty SearchNumberEntryTextProperty =
			BindableProperty.Create(nameof(SearchNumberEntryText), typeof(string), typeof(NumberSearchBar), null, BindingMode.TwoWay);

		public readonly static BindableProperty ListSelectedItemProperty =
			BindableProperty.Create(nameof(ListSelectedItem), typeof(object), typeof(NumberSearchBar), null, BindingMode.TwoWay);

		/// <summary>
		/// The three focus flags are two-way bindings on each input's IsFocused, letting a consumer
		/// track which input is active.
		/// </summary>
		public readonly static BindableProperty IsEntryForNumberFocusedProperty =
			BindableProperty.Create(nameof(IsEntryForNumberFocused), typeof(bool), typeof(NumberSearchBar), false, BindingMode.TwoWay);

		public readonly static BindableProperty IsEntryForNameFocusedProperty =
			BindableProperty.Create(nameof(IsEntryForNameFocused), typeof(bool), typeof(NumberSearchBar), false, BindingMode.TwoWay);

		public readonly static BindableProperty IsDatePickerFocusedProperty =
			BindableProperty.Create(nameof(IsDatePickerFocused), typeof(bool), typeof(NumberSearchBar), false, BindingMode.TwoWay);

		/// <summary>
		/// Holds DateTime's default value until a source supplies a date; the picker's Date is
		/// bound to it.
		/// </summary>
		public readonly static BindableProperty DateForSearchProperty =
			BindableProperty.Create(nameof(DateForSearch), typeof(DateTime), typeof(NumberSearchBar), default(DateTime), BindingMode.TwoWay);

		/// <summary>
		/// OneWayToSource, matching ExtendedRadioButton.SelectedItem, so the tapped direction flows
		/// out to the bound source.
		/// </summary>
		public readonly static BindableProperty SelectedRadioButtonItemProperty =
			BindableProperty.Create(nameof(SelectedRadioButtonItem), typeof(EIdNameRadioButtons), typeof(NumberSearchBar), EIdNameRadioButtons.Departure, BindingMode.OneWayToSource);

		public readonly static BindableProperty SearchAirlineEntryPlaceholderTextProperty =
			BindableProperty.Create(nameof(SearchAirlineEntryPlaceholderText), typeof(string), typeof(AutoCompleteEntry), null, BindingMode.TwoWay);

		public List<TextCellModel> AutoTipsList
		{
			get { return (List<TextCellModel>)GetValue(AutoTipsListProperty); }
			set { SetValue(AutoTipsListProperty, value); }
		}

		public string SearchEntryText
		{
			get { return (string)GetValue(SearchEntryTextProperty); }
			set { SetValue(SearchEntryTextProperty, value); }
		}

		public string SearchNumberEntryText
		{
			get { return (string)GetValue(SearchNumberEntryTextProperty); }
			set { SetValue(SearchNumberEntryTextProperty, value); }
		}

		public object ListSelectedItem
		{
			get { return GetValue(ListSelectedItemProperty); }
			set { SetValue(ListSelectedItemProperty, value); }
		}

		public bool IsEntryForNumberFocused
		{
			get { return (bool)GetValue(IsEntryForNumberFocusedProperty); }
			set { SetValue(IsEntryForNumberFocusedProperty, value); }
		}

		public bool IsEntryForNameFocused
		{
			get { return (bool)GetValue(IsEntryForNameFocusedProperty); }
			set { SetValue(IsEntryForNameFocusedProperty, value); }
		}

		public bool IsDatePickerFocused
		{
			get { return (bool)GetValue(IsDatePickerFocusedProperty); }
			set { SetValue(IsDatePickerFocusedProperty, value); }
		}

		public DateTime DateForSearch
		{
			get { return (DateTime)GetValue(DateForSearchProperty); }
			set { SetValue(DateForSearchProperty, value); }
		}

		public EIdNameRadioButtons SelectedRadioButtonItem
		{
			get { return (EIdNameRadioButtons)GetValue(SelectedRadioButtonItemProperty); }
			set { SetValue(SelectedRadioButtonItemProperty, value); }
		}

		public string SearchAirlineEntryPlaceholderText
		{
			get { return (string)GetValue(SearchAirlineEntryPlaceholderTextProperty); }
			set { SetValue(SearchAirlineEntryPlaceholderTextProperty, value); }
		}

		public NumberSearchBar()
		{
			RowSpacing = 0;
			ColumnSpacing = 16;
			BackgroundColor = Color.Transparent;

			// Star widths sum to 3.215, giving about 29.5% of the width to column 0, 28% to column
			// 1 (flight number) and 42.5% to column 2 (date).
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.95, GridUnitType.Star) });
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.9, GridUnitType.Star) });
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.365, GridUnitType.Star) });

			// The star rows split the space left after the Auto row: 0.67/2.1 ≈ 32% for the input
			// row and 1.43/2.1 ≈ 68% for the radio row. Only the airline entry's span reaches the
			// Auto row.
			RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.67, GridUnitType.Star) });
			RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.43, GridUnitType.Star) });
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// The airline entry binds its text, tips, selected item and name focus to this
			// control's properties of the same names.
			var airlineNumberEntry = new AutoCompleteEntry(0.245, 28, 0)
			{
				Margin = new Thickness(16, 16, 16, 0),
				BindingContext = this,
				SearchEntryPlaceholderText = Strings.Airline
			};

			airlineNumberEntry.SetBinding(AutoCompleteEntry.SearchEntryTextProperty, nameof(SearchEntryText));
			airlineNumberEntry.SetBinding(AutoCompleteEntry.AutoTipsListProperty, nameof(AutoTipsList));
			airlineNumberEntry.SetBinding(AutoCompleteEntry.ListSelectedItemProperty, nameof(ListSelectedItem));
			airlineNumberEntry.SetBinding(AutoCompleteEntry.IsEntryForNameFocusedProperty, nameof(IsEntryForNameFocused));

			var flightNumberEntry = new Entry
			{
				Keyboard = Keyboard.Numeric,
				BackgroundColor = Color.Transparent,
				BindingContext = this,
				Placeholder = Strings.FlightNumber,
				FontSize = 15,
				HorizontalTextAlignment = TextAlignment.Center
			};

			// Dynamic resources let the entry's text and placeholder colors follow the current
			// resource values.
			flightNumberEntry.SetDynamicResource(Entry.TextColorProperty, "EntryTextColor");
			flightNumberEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "EntryPlaceholderColor");

			flightNumberEntry.SetBinding(VisualElement.IsFocusedProperty, nameof(IsEntryForNumberFocused));
			flightNumberEntry.SetBinding(Entry.TextProperty, nameof(SearchNumberEntryText));

			var flightNumberContainer = new ContentView
			{
				Margin = new Thickness(0, 16, 0, 0),
				HeightRequest = 28,
				VerticalOptions = LayoutOptions.Start,
				Content = flightNumberEntry
			};

			var dataPicker = new CustomDatePicker
			{
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Center,
				BindingContext = this,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			dataPicker.SetDynamicResource(DatePicker.TextColorProperty, "ActiveIconColor");

			dataPicker.SetBinding(DatePicker.DateProperty, nameof(DateForSearch));
			dataPicker.SetBinding(VisualElement.IsFocusedProperty, nameof(IsDatePickerFocused));

			var dataPickerImage = new Image
			{
				VerticalOptions = LayoutOptions.Center
			};
			dataPickerImage.SetDynamicResource(Image.SourceProperty, "Calendar");

			var dataPickerStackLayot = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 16, 16, 0),
				VerticalOptions = LayoutOptions.Start,
				Spacing = 6,
				Children =
				{
					dataPickerImage,
					dataPicker
				}
			};

			// Exactly two options, Departure first. The Id is what ExtendedRadioButton reports
			// back, the Title is its label, and the six image names per item give an active and an
			// inactive image for each of three variants.
			var radioButtonArray = new List<ItemRadioButtonModel>
			{
				new ItemRadioButtonModel
				{
					ActiveImage = "plane_departure_active",
					InactiveImage = "plane_departure",
					AlternativeActiveImage = "dark_plane_departure_active",
					AlternativeInactiveImage = "dark_plane_departure",
					WhiteActiveImage = "light_plane_departure_active",
					WhiteInactiveImage = "light_plane_departure",
					Id = EIdNameRadioButtons.Departure,
					Title = Strings.DEPARTURE
				},
				new ItemRadioButtonModel
				{
					ActiveImage = "plane_arrival_active",
					InactiveImage = "plane_arrival",
					AlternativeActiveImage = "dark_plane_arrival_active",
					AlternativeInactiveImage = "dark_plane_arrival",
					WhiteActiveImage = "light_plane_arrival_active",
					WhiteInactiveImage = "light_plane_arrival",
					Id = EIdNameRadioButtons.Arrival,
					Title = Strings.ARRIVAL
				}
			};

			// ItemsSourceForRadioButtons is set in the initializer, which builds the radio grid
			// right away. The selected-item binding is set afterwards.
			var arriveDepartRadioButton = new ExtendedRadioButton
			{
				ItemsSourceForRadioButtons = radioButtonArray,
				Margin = new Thickness(16, 0, 16, 16),
				BindingContext = this
			};

			arriveDepartRadioButton.SetBinding(ExtendedRadioButton.SelectedItemProperty, nameof(SelectedRadioButtonItem));

			// A 138-high rounded card at 0.26 opacity, tinted by the SearchCardBackground
			// resource, forms the translucent backdrop.
			var searchCardGray = new NControl.Controls.RoundCornerView
			{
				HeightRequest = 138,
				VerticalOptions = LayoutOptions.Start,
				CornerRadius = 5,
				Opacity = 0.26
			};

			searchCardGray.SetDynamicResource(BackgroundColorProperty, "SearchCardBackground");

			// Uses the same 28 height and 16 top margin as the flight number container, so the
			// white strip sits directly behind that entry.
			var searchWhiteBackground = new NControl.Controls.RoundCornerView
			{
				BackgroundColor = Color.White,
				HeightRequest = 28,
				VerticalOptions = LayoutOptions.Start,
				Margin = new Thickness(0, 16, 0, 0),
				CornerRadius = 5
			};

			// Grid.Children.Add(view, left, right, top, bottom) treats right and bottom as
			// exclusive, so this card covers columns 0-2 in rows 0-1. Later additions draw on top
			// of earlier ones.
			Children.Add(searchCardGray, 0, 3, 0, 2);
			Children.Add(arriveDepartRadioButton, 0, 3, 1, 2);
			// Spans columns 0-2 and rows 0-2, overlaying the whole grid. It is added before the
			// flight number and date views, so those draw above it in columns 1 and 2.
			Children.Add(airlineNumberEntry, 0, 3, 0, 3);
			Children.Add(searchWhiteBackground, 1, 2, 0, 1);
			Children.Add(flightNumberContainer, 1, 2, 0, 1);
			Children.Add(dataPickerStackLayot, 2, 3, 0, 1);
		}
	}
}
