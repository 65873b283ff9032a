/*
 * Shows a vertical list of strings as selectable rows, each with a label and a checkmark, and
 * keeps the chosen row in SelectedIndex. When ListOfItems or VisibleItemsCount changes,
 * OnPropertyChanged calls ChangeListOfItems. That method discards the existing rows and builds one
 * Grid per item through GetSelectableItem. Rows at or beyond VisibleItemsCount are dimmed and
 * route taps to InactiveTapCommand; the others set SelectedIndex and then run ActiveTapCommand.
 * Each checkmark's visibility is bound to SelectedIndex, so a selection change updates the marks
 * without rebuilding rows.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FlightsTracker.Converters;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class SelectableListOfItems : StackLayout
    {
        public static readonly BindableProperty ListOfItemsProperty = BindableProperty.Create("ListOfItems",
            typeof(IList<string>), typeof(SelectableListOfItems), null, BindingMode.OneWay);

        /// <summary>
        /// Starts at 0 and is two-way, so a tap's write is pushed back to a bound source; changing
        /// it re-evaluates the checkmark bindings but never rebuilds rows.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex",
            typeof(int), typeof(SelectableListOfItems), 0, BindingMode.TwoWay);

        public static readonly BindableProperty InactiveTapCommandProperty = BindableProperty.Create("InactiveTapCommand"
            , typeof(ICommand), typeof(SelectableListOfItems), default(ICommand), BindingMode.TwoWay);

        public static readonly BindableProperty ActiveTapCommandProperty = BindableProperty.Create("ActiveTapCommand"
            , typeof(ICommand), typeof(SelectableListOfItems), default(ICommand), BindingMode.TwoWay);

        /// <summary>
        /// -1 means no limit, so every row is active; any other value N makes rows with index N and
        /// above inactive.
        /// </summary>
        public static readonly BindableProperty VisibleItemsCountProperty =
            BindableProperty.Create("VisibleItemsCount", typeof(int), typeof(SelectableListOfItems), -1,
                BindingMode.OneWay);


        public SelectableListOfItems()
        {
            // Zero spacing lets each row's 1-unit top and bottom lines sit directly against the
            // neighbouring row.
            Spacing = 0;
        }

        public IList<string> ListOfItems
        {
            get { return (IList<string>) GetValue(ListOfItemsProperty); }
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
            // Only these two properties rebuild rows. Nothing here listens for changes inside the
            // list, so adding to the same IList instance shows nothing until a new list is
            // assigned or VisibleItemsCount changes.
            if (propertyName == ListOfItemsProperty.PropertyName ||
                propertyName == VisibleItemsCountProperty.PropertyName)
                ChangeListOfItems(ListOfItems);
        }

        private Grid GetSelectableItem(string name, int index)
        {
            int index2 = index;
            // The grid has one cell, so the background, both border lines and the content stack
            // all overlap within the 51-unit height.
            var grid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                HeightRequest = 51
            };
            // InputTransparent keeps the background box from receiving taps itself.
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

            // The converter gets the current SelectedIndex as its value and this row's index as
            // its parameter, and the binding re-runs whenever SelectedIndex changes.
            imageChecket.SetBinding(IsVisibleProperty, new Binding
            {
                Path = SelectedIndexProperty.PropertyName,
                Converter = new SelectingToVisabilityConverter(),
                ConverterParameter = index2
            });

            stackLayout.Children.Add(label);
            stackLayout.Children.Add(imageChecket);

            // Both recognizers are built but only one is attached below; each carries the row's
            // index as its parameter.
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

            // Example with VisibleItemsCount = 2 and four items: rows 0 and 1 stay opaque and
            // selectable, while rows 2 and 3 get opacity 0.5 and the inactive handler. With 0,
            // every row is inactive.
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
            // The inactive command runs with a null parameter and SelectedIndex is left unchanged.
            if (InactiveTapCommand != null)
                InactiveTapCommand.Execute(null);
        }

        private void OnItemTapActiveCommand(object obj)
        {
            // The parameter is the boxed row index from the recognizer. SelectedIndex is set
            // before ActiveTapCommand runs, and that command receives null, so it finds the
            // selection in the already-updated SelectedIndex.
            var index = (int) obj;
            SelectedIndex = index;
            if (ActiveTapCommand != null)
                ActiveTapCommand.Execute(null);
        }



        private void ChangeListOfItems(IList<string> listOfItems)
        {
            // A null list returns early, leaving the rows already shown in place.
            if (listOfItems == null)
                return;

            // Rows are rebuilt from scratch, so their indices run 0 to Count-1 in list order and
            // match the converter and tap parameters set in GetSelectableItem.
            Children.Clear();

            var index = 0;
            foreach (var item in listOfItems)
            {
                Children.Add(GetSelectableItem(item, index));
                index++;
            }
        }
    }
}
