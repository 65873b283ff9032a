/*
 * Builds a horizontal row of tappable options from a list of item models and reports the tapped
 * item's Id through SelectedItem. Each item gets an image over a label. Both bind to SelectedItem
 * with the item as converter parameter, so the converters pick that item's image and text color. A
 * tap runs SelectedItemCommand, which writes the Id and so refreshes those bindings. SelectedTheme
 * follows a dynamic resource and is copied onto every item before SelectedItem's change is raised
 * again.
 */
using FlightsTracker.Converters;
using FlightsTracker.Enums;
using FlightsTracker.Models;
using FlightsTracker.Resources;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
	public class ExtendedRadioButton : ContentView
	{
		/// <summary>
		/// Changing the list rebuilds the grid through CreateRadioButtons; a null list leaves the
		/// current content as it is.
		/// </summary>
		public static readonly BindableProperty ItemsSourceForRadioButtonsProperty =
			BindableProperty.Create(nameof(ItemsSourceForRadioButtons), typeof(IList<ItemRadioButtonModel>), typeof(ExtendedRadioButton), null, BindingMode.OneWay, null, ItemsSourceForRadioButtonsChanged);

		/// <summary>
		/// Defaults to Original, but the constructor ties it to the CurrentAppColorScheme dynamic
		/// resource, so a resource change runs AppThemeChanged.
		/// </summary>
		public static readonly BindableProperty SelectedThemeProperty =
			BindableProperty.Create(nameof(SelectedTheme), typeof(EAppColorTheme), typeof(ExtendedRadioButton), EAppColorTheme.Original, propertyChanged: AppThemeChanged);

		/// <summary>
		/// OneWayToSource: a bound source receives the tapped Id, while changes on the source side
		/// are not pushed into the control.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create(nameof(SelectedItem), typeof(EIdNameRadioButtons), typeof(ExtendedRadioButton), EIdNameRadioButtons.Departure, BindingMode.OneWayToSource);

		private Grid _mainGrid;

		public ExtendedRadioButton()
		{
			_mainGrid = new Grid
			{
				RowSpacing = 8
			};

			SetDynamicResource(SelectedThemeProperty, "CurrentAppColorScheme");
		}

		public IList<ItemRadioButtonModel> ItemsSourceForRadioButtons
		{
			get { return (IList<ItemRadioButtonModel>)GetValue(ItemsSourceForRadioButtonsProperty); }
			set { SetValue(ItemsSourceForRadioButtonsProperty, value); }
		}

		public EAppColorTheme SelectedTheme
		{
			get { return (EAppColorTheme)GetValue(SelectedThemeProperty); }
			set { SetValue(SelectedThemeProperty, value); }
		}

		public EIdNameRadioButtons SelectedItem
		{
			get { return (EIdNameRadioButtons)GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		private ICommand _selectedItemCommand;

		public ICommand SelectedItemCommand
		{
			// Created once on first read, so every tap recognizer bound to it shares one command
			// instance.
			get { return _selectedItemCommand ?? (_selectedItemCommand = new Command<ItemRadioButtonModel>(OnSelectedItemCommand)); }
		}

		private static void ItemsSourceForRadioButtonsChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var thisRadioButton = (ExtendedRadioButton)bindable;

			thisRadioButton.CreateRadioButtons();
		}

		private static void AppThemeChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var thisRadioButton = (ExtendedRadioButton)bindable;

			thisRadioButton.ChangeTheme();
		}

		private void CreateRadioButtons()
		{
			if (ItemsSourceForRadioButtons != null)
				BuildContent();
		}

		private void BuildContent()
		{
			// Star heights give the image row 1.5/(1.5+0.5) = 75% of the height and the label row
			// 25%.
			_mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.5, GridUnitType.Star) });
			_mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });

			var isNeedSetTheme = false;

			for (var i = 0; i < ItemsSourceForRadioButtons.Count; i++)
			{
				// Each item adds an equal star column, so two items get half the width each.
				_mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var radioImage = new Image
				{
					BindingContext = this,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.End
				};
				radioImage.SetBinding(Image.SourceProperty, new Binding(nameof(SelectedItem), BindingMode.OneWay, new SelectedItemToSourceImageConverter(), ItemsSourceForRadioButtons[i]));

				var radioLabel = new Label
				{
					BindingContext = this,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start,
					FontSize = 12,
					Text = ItemsSourceForRadioButtons[i].Title
				};

				radioLabel.SetBinding(Label.TextColorProperty, new Binding("SelectedItem", BindingMode.Default, new SelectedItemToTextColorConverter(), ItemsSourceForRadioButtons[i]));

				var imageContentView = new ContentView
				{
					Content = radioImage,
					VerticalOptions = LayoutOptions.End
				};

				var lableContentView = new ContentView
				{
					Content = radioLabel,
					VerticalOptions = LayoutOptions.Start
				};

				var tapGestureRecognizer = new TapGestureRecognizer
				{
					BindingContext = this
				};

				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SelectedItemCommand));
				// The parameter is the item itself, so OnSelectedItemCommand receives the tapped
				// model and reads its Id.
				tapGestureRecognizer.CommandParameter = ItemsSourceForRadioButtons[i];

				imageContentView.GestureRecognizers.Add(tapGestureRecognizer);
				lableContentView.GestureRecognizers.Add(tapGestureRecognizer);

				_mainGrid.Children.Add(imageContentView, i, 0);
				_mainGrid.Children.Add(lableContentView, i, 1);

				// Once one item's CurrentTheme differs from SelectedTheme, the flag stays true. A
				// theme that arrived while the list was still null, when ChangeTheme did nothing,
				// is then applied here.
				if (!isNeedSetTheme)
					isNeedSetTheme = ItemsSourceForRadioButtons[i].CurrentTheme != SelectedTheme;
			}

			if (isNeedSetTheme)
				ChangeTheme();

			Content = _mainGrid;
		}

		private void OnSelectedItemCommand(ItemRadioButtonModel currentItem)
			=> SelectedItem = currentItem.Id;

		private void ChangeTheme()
		{
			if (ItemsSourceForRadioButtons != null)
			{
				foreach (var item in ItemsSourceForRadioButtons)
					item.CurrentTheme = SelectedTheme;

				// SelectedItem itself has not changed, so raising its change notification is what
				// makes the image and label bindings re-run their converters against the items'
				// new theme.
				OnPropertyChanged(nameof(SelectedItem));
			}
		}
	}
}
