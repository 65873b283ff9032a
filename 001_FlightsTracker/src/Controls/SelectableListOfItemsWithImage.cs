/*
 * Renders a list of ButtonWithImageModel entries as selectable rows with a leading image, a title
 * and a checkmark, and records the chosen row in SelectedIndex. Assigning ListOfItems or changing
 * VisibleItemsCount makes OnPropertyChanged call ChangeListOfItems. That method clears the rows
 * and asks GetSelectableItem for one Grid per entry, passing the entry's SourceWithImage, Title
 * and position. Rows whose position is at or past VisibleItemsCount are shown at half opacity and
 * forward taps to InactiveTapCommand; the rest write SelectedIndex and then execute
 * ActiveTapCommand. The checkmarks follow SelectedIndex through bindings, so selecting a row does
 * not rebuild the list.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FlightsTracker.Converters;
using FlightsTracker.Models;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class SelectableListOfItemsWithImage : StackLayout
    {
        public static readonly BindableProperty ListOfItemsProperty = BindableProperty.Create("ListOfItems",
            typeof(IList<ButtonWithImageModel>), typeof(SelectableListOfItemsWithImage), null, BindingMode.OneWay);

        /// <summary>
        /// Defaults to 0 and is two-way; a tap writes it, and the new value flows back to a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex",
            typeof(int), typeof(SelectableListOfItemsWithImage), 0, BindingMode.TwoWay);

        public static readonly BindableProperty InactiveTapCommandProperty = BindableProperty.Create("InactiveTapCommand"
            , typeof(ICommand), typeof(SelectableListOfItemsWithImage), default(ICommand), BindingMode.TwoWay);

        public static readonly BindableProperty ActiveTapCommandProperty = BindableProperty.Create("ActiveTapCommand"
            , typeof(ICommand), typeof(SelectableListOfItemsWithImage), default(ICommand), BindingMode.TwoWay);

        /// <summary>
        /// The default -1 turns the limit off; a value N makes rows N and above inactive.
        /// </summary>
        public static readonly BindableProperty VisibleItemsCountProperty =
            BindableProperty.Create("VisibleItemsCount", typeof(int), typeof(SelectableListOfItemsWithImage), -1,
                BindingMode.OneWay);

        public SelectableListOfItemsWithImage()
        {
            // With no spacing between rows, each row's 1-unit border lines stack directly against
            // the next row's.
            Spacing = 0;
        }

        public IList<ButtonWithImageModel> ListOfItems
        {
            get { return (IList<ButtonWithImageModel>) GetValue(ListOfItemsProperty); }
            set { SetValue(ListOfItemsProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int) GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public ICommand InactiveTapCommand
        {
            get { return (ICommand) GetValue(InactiveTapCommandProperty); }
            set { SetValue(InactiveTapCommandProperty, value); }
        }

        public ICommand ActiveTapCommand
        {
            get { return (ICommand) GetValue(ActiveTapCommandProperty); }
            set { SetValue(ActiveTapCommandProperty, value); }
        }

        public int VisibleItemsCount
        {
            get { return (int) GetValue(VisibleItemsCountProperty); }
            set { SetValue(VisibleItemsCountProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Other property changes, including SelectedIndex, leave the rows alone. Changes
            // inside the same list instance are not observed, so new entries appear only after a
            // new list is assigned or VisibleItemsCount changes.
            if (propertyName == ListOfItemsProperty.PropertyName ||
                propertyName == VisibleItemsCountProperty.PropertyName)
                ChangeListOfItems(ListOfItems);
        }

        private Grid GetSelectableItem(string imageSource, string name, int index)
        {
            int index2 = index;
            // Each row is a single-cell grid whose children overlap: a filled background, a 1-unit
            // line pinned to the top, another pinned to the bottom, and the content stack above
            // them.
            var grid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                HeightRequest = 51
            };
            // InputTransparent stops the background box from receiving taps itself.
            var boxView = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true
            };
            boxView.SetDynamicResource(BackgroundColorProperty, "CellColor");
            var boxTopLine = new BoxView
            {
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 1
            };
            boxTopLine.SetDynamicResource(BackgroundColorProperty, "NotActiveIconColor");
            var boxDownLine = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1
            };
            boxDownLine.SetDynamicResource(BackgroundColorProperty, "NotActiveIconColor");
            grid.Children.Add(boxView);
            grid.Children.Add(boxTopLine);
            grid.Children.Add(boxDownLine);

            var stackLayout = new StackLayout()
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(16, 0)
            };
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = name
            };
            label.SetDynamicResource(Label.TextColorProperty, "LightCardColor");
            label.SetDynamicResource(Label.FontSizeProperty, "FontSize_15");

            var imageChecket = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Source = "checkmark"
            };
            imageChecket.BindingContext = this;

            // Passing index2 as ConverterParameter lets the converter see this row's index
            // alongside the current SelectedIndex every time that property changes.
            imageChecket.SetBinding(IsVisibleProperty, new Binding
            {
                Path = SelectedIndexProperty.PropertyName,
                Converter = new SelectingToVisabilityConverter(),
                ConverterParameter = index2
            });

            // The leading image takes its source string from the entry's SourceWithImage and
            // leaves 20 units of space before the title.
            var imageLeft = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Source = imageSource,
                Margin = new Thickness(0, 0, 20, 0)
            };

            // The order of adding sets the left-to-right order: image, title, then the checkmark,
            // which EndAndExpand pushes to the right edge.
            stackLayout.Children.Add(imageLeft);
            stackLayout.Children.Add(label);
            stackLayout.Children.Add(imageChecket);

            var commandTapInactive = new TapGestureRecognizer
            {
                Command = new Command(OnItemTapInactiveCommand),
                CommandParameter = index2
            };
            var commandTapActive = new TapGestureRecognizer
            {
                Command = new Command(OnItemTapActiveCommand),
                CommandParameter = index2
            };

            grid.Children.Add(stackLayout);

            // Trace with VisibleItemsCount = 3 and five entries: indices 0 to 2 get the active
            // recognizer, and indices 3 and 4 turn half transparent and get the inactive one. With
            // the default -1, every row is active.
            if (VisibleItemsCount != -1 && VisibleItemsCount <= index2)
            {
                grid.Opacity = 0.5;
                grid.GestureRecognizers.Add(commandTapInactive);
            }
            else
            {
                grid.GestureRecognizers.Add(commandTapActive);
            }

            return grid;
        }

        private void OnItemTapInactiveCommand(object obj)
        {
            // Runs the inactive command with a null parameter, and the selection does not move.
            if (InactiveTapCommand != null)
                InactiveTapCommand.Execute(null);
        }

        private void OnItemTapActiveCommand(object obj)
        {
            // Unboxes the row index carried by the recognizer and stores it in SelectedIndex. It
            // then runs ActiveTapCommand with null, so that command reads the updated
            // SelectedIndex instead of receiving the index directly.
            var index = (int) obj;
            SelectedIndex = index;
            if (ActiveTapCommand != null)
                ActiveTapCommand.Execute(null);
        }


        private void ChangeListOfItems(IList<ButtonWithImageModel> listOfItems)
        {
            // Returning on null keeps the rows that were already built.
            if (listOfItems == null)
                return;

            Children.Clear();

            var index = 0;
            foreach (var item in listOfItems)
            {
                // Each entry's SourceWithImage and Title are read directly, so entries must be
                // non-null; position in the list becomes the row index.
                Children.Add(GetSelectableItem(item.SourceWithImage, item.Title, index));
                index++;
            }
        }
    }
}
