/*
 * Builds a text entry with a drop-down list of suggestions below it, laid out on a grid. The
 * caller's width, offset and height place the entry in row 0. The suggestion list spans every
 * column of row 1. The entry and the list bind to this control's own bindable properties, so the
 * page binds only to the control. Assigning AutoTipsList sizes and shows the list. Focus shows it,
 * and losing focus or picking an item hides it.
 */
using System;
using System.Collections.Generic;
using FlightsTracker.Models;
using NControl.Controls;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
	public class AutoCompleteEntry : Grid
	{
		/// <summary>
		/// A change to this property calls ShowAutoTips from OnPropertyChanged; adding items to the
		/// same list instance raises no change, so a new list must be assigned to refresh.
		/// </summary>
		public static readonly BindableProperty AutoTipsListProperty = BindableProperty.Create(nameof(AutoTipsList), typeof(List<TextCellModel>), typeof(AutoCompleteEntry), null, BindingMode.OneWay);
		public static readonly BindableProperty SearchEntryTextProperty = BindableProperty.Create(nameof(SearchEntryText), typeof(string), typeof(AutoCompleteEntry), null, BindingMode.TwoWay);
		public static readonly BindableProperty SearchEntryPlaceholderTextProperty = BindableProperty.Create(nameof(SearchEntryPlaceholderText), typeof(string), typeof(AutoCompleteEntry), null, BindingMode.TwoWay);
		/// <summary>
		/// Two-way bound to the suggestion list's SelectedItem, so a picked TextCellModel flows
		/// back to the page's binding.
		/// </summary>
		public static readonly BindableProperty ListSelectedItemProperty = BindableProperty.Create(nameof(ListSelectedItem), typeof(object), typeof(AutoCompleteEntry), null, BindingMode.TwoWay);
		public static readonly BindableProperty IsEntryForNameFocusedProperty = BindableProperty.Create(nameof(IsEntryForNameFocused), typeof(bool), typeof(AutoCompleteEntry), false, BindingMode.TwoWay);

        public List<TextCellModel> AutoTipsList
		{
            get => (List<TextCellModel>)GetValue(AutoTipsListProperty);
		    set => SetValue(AutoTipsListProperty, value);
		}

		public string SearchEntryText
		{
            get => (string)GetValue(SearchEntryTextProperty);
		    set => SetValue(SearchEntryTextProperty, value);
		}

		public string SearchEntryPlaceholderText
		{
            get => (string)GetValue(SearchEntryPlaceholderTextProperty);
		    set => SetValue(SearchEntryPlaceholderTextProperty, value);
		}
		 
		public object ListSelectedItem
		{
            get => GetValue(ListSelectedItemProperty);
		    set => SetValue(ListSelectedItemProperty, value);
		}

		public bool IsEntryForNameFocused
		{
            get => (bool)GetValue(IsEntryForNameFocusedProperty);
		    set => SetValue(IsEntryForNameFocusedProperty, value);
		}

		Entry _entry;

		ListView _autoCompleteListView;

		public AutoCompleteEntry(double entryWidthPercents, double entryHeightPoint, double entryXPosition)
		{
			// Width and offset are scaled by 3 so the three star columns total 3; for example
			// width 0.5 and offset 0.25 give columns 0.75, 1.5 and 0.75, putting the entry in the
			// middle half.
			entryWidthPercents *= 3;
			entryXPosition *= 3;

			RowSpacing = 0;
			ColumnSpacing = 0;
			VerticalOptions = LayoutOptions.Start;

			// Row 0 holds the entry at the given point height, collapsing to 0 when the height is
			// not positive; row 1 sizes itself to the list.
			if (entryHeightPoint > 0)
                RowDefinitions.Add(new RowDefinition { Height = entryHeightPoint });
            else
                RowDefinitions.Add(new RowDefinition { Height = 0 });

            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


            if (entryXPosition > 0)
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(entryXPosition, GridUnitType.Star) });
            else
                ColumnDefinitions.Add(new ColumnDefinition { Width = 0 });

            if (entryWidthPercents > 0)
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(entryWidthPercents, GridUnitType.Star) });
            else
                ColumnDefinitions.Add(new ColumnDefinition { Width = 0 });

            // The right column takes whatever is left of the 3 stars, and is zero-width once width
            // plus offset reach or pass 3.
            if (entryWidthPercents + entryXPosition < 3)
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3 - (entryWidthPercents + entryXPosition), GridUnitType.Star) });
            else
                ColumnDefinitions.Add(new ColumnDefinition { Width = 0 });

		    // The list starts hidden with zero height until ShowAutoTips sets a height;
		    // BindingContext is this control so its bindings resolve against the control's
		    // properties.
		    _autoCompleteListView = new ListView
		    {
		        IsVisible = false,
		        HeightRequest = 0,
		        RowHeight = 40,
		        SeparatorVisibility = SeparatorVisibility.None,
		        BackgroundColor = Color.White,
		        VerticalOptions = LayoutOptions.Start,
		        BindingContext = this

		    };

			_autoCompleteListView.ItemTemplate = new DataTemplate(() =>
			{
				var nameCell = new TextCell();
				nameCell.SetBinding(TextCell.TextProperty, nameof(TextCellModel.AbbriviationWithFullText));
				return nameCell;
			});

			// Selection binds to ListSelectedItem, and OnItemSelected then closes the list after
			// each pick.
			_autoCompleteListView.SetBinding(ListView.SelectedItemProperty, ListSelectedItemProperty.PropertyName);
			_autoCompleteListView.ItemSelected += OnItemSelected;

		    _entry = new Entry
		    {
		        BackgroundColor = Color.Transparent,
		        Margin = new Thickness(0, 0, 0, 0),
		        BindingContext = this,
		        FontSize = 15,
		        HorizontalTextAlignment = TextAlignment.Center
		    };

		    _entry.SetDynamicResource(Entry.TextColorProperty, "EntryTextColor");
		    _entry.SetDynamicResource(Entry.PlaceholderColorProperty, "EntryPlaceholderColor");
		    

			_entry.SetBinding(Entry.TextProperty, SearchEntryTextProperty.PropertyName);
			// The entry's focus is tied to IsEntryForNameFocused, and its text and placeholder
			// come from the two string properties.
			_entry.SetBinding(IsFocusedProperty, IsEntryForNameFocusedProperty.PropertyName);
			_entry.SetBinding(Entry.PlaceholderProperty, SearchEntryPlaceholderTextProperty.PropertyName);

			_entry.Focused += EntryFocused;
			_entry.Unfocused += EntryUnfocused;

		    var roundCornerView = new RoundCornerView
		    {
		        BackgroundColor = Color.White,
		        CornerRadius = 5
		    };


			// The rounded background and the entry share column 1 of row 0, while the list spans
			// columns 0 to 2 of row 1, the full control width.
			Children.Add(roundCornerView, 1, 2, 0, 1);
			Children.Add(_entry, 1, 0);
			Children.Add(_autoCompleteListView, 0, 3, 1, 2);
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			if (propertyName == AutoTipsListProperty.PropertyName)
			{
				ShowAutoTips(AutoTipsList);
			}
		}

		private void ShowAutoTips(List<TextCellModel> autoTipsList)
		{
			if (autoTipsList == null || autoTipsList.Count == 0)
			{
				Reset();
				return;
			}

			// Each row is 40 points, capped at four visible rows: 2 tips give 80, and 6 tips give
			// 160 and scroll.
			if (autoTipsList.Count < 4)
				_autoCompleteListView.HeightRequest = autoTipsList.Count * 40;
			else
				_autoCompleteListView.HeightRequest = 160;

			_autoCompleteListView.IsVisible = true;

			_autoCompleteListView.ItemsSource = autoTipsList;
		}

		void EntryFocused(object sender, FocusEventArgs e)
		{
			// Shows the list with whatever height and items it last had, which is zero height
			// before any tips arrive.
			_autoCompleteListView.IsVisible = true;

		}

		void EntryUnfocused(object sender, FocusEventArgs e)
		{
			Reset();
		}

		/// <summary>
		/// Only hides the list; its items and height stay, so the next focus shows them again.
		/// </summary>
		void Reset()
		{
			_autoCompleteListView.IsVisible = false;
		}

		/// <summary>
		/// After the binding has pushed the pick to ListSelectedItem, the list closes and the entry
		/// drops focus.
		/// </summary>
		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			Reset();
			_entry.Unfocus();
		}

	}
}
