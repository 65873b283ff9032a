/*
 * Builds a horizontal row of CustomRadioButton views from ItemsSource, one per item, labelled with
 * the item's ToString() and given its position as Id. SelectedIndex is a two-way bindable
 * property; setting it checks the matching button. That button's Checked setter raises its
 * CheckedChanged, which runs OnCheckedChanged. OnCheckedChanged writes SelectedIndex back,
 * unchecks every other button and raises the group's own CheckedChanged. Assigning ItemsSource
 * rebuilds all buttons and then applies the current SelectedIndex again.
 */
using System.Collections;
using System.Collections.Generic;
using FlightsTracker.Extensions;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class BindableRadioGroup : StackLayout
    {
        /// <summary>
        /// Kept in the same order as Children, so the entry at position i is the button whose Id is
        /// i.
        /// </summary>
        public List<CustomRadioButton> rads;

        public event System.EventHandler<int> CheckedChanged;

        public static BindableProperty ItemsSourceProperty = BindableProperty.Create<BindableRadioGroup, IEnumerable>(o => o.ItemsSource, default(IEnumerable), BindingMode.OneWay, null, OnItemsSourceChanged);

        /// <summary>
        /// The default is 0, so a freshly filled group checks its first button unless SelectedIndex
        /// was set to something else first.
        /// </summary>
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create<BindableRadioGroup, int>(o => o.SelectedIndex, default(int), BindingMode.TwoWay, null, OnSelectedIndexChanged);

        public BindableRadioGroup()
        {
            this.Orientation = StackOrientation.Horizontal;
            rads = new List<CustomRadioButton>();
        }

        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }


        /// <summary>
        /// Rebuilds the buttons from scratch. Example: items "A", "B", "C" get Ids 0, 1 and 2, and
        /// with SelectedIndex 0, "A" is checked. A null or empty source leaves no buttons, and the
        /// count check then skips the selection step.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, IEnumerable oldvalue, IEnumerable newvalue)
        {
            var view = bindable as BindableRadioGroup;
            view.rads.Clear();
            view.Children.Clear();

            if (newvalue != null)
            {
                int counter = 0;
                foreach (var item in newvalue)
                {
                    CustomRadioButton rad = new CustomRadioButton();
                    rad.Text = item.ToString();
                    rad.Id = counter;
                    rad.CheckedChanged += view.OnCheckedChanged;
                    view.rads.Add(rad);
                    view.Children.Add(rad);
                    counter++;
                }
            }
            if (view.rads.Count > 0)
            {
                CheckSelectedIndex(view);
            }
        }

        /// <summary>
        /// Each "rad.Checked = false" below raises CheckedChanged with false, which re-enters this
        /// method and returns at the first test. Writing SelectedIndex back with an unchanged value
        /// does not run OnSelectedIndexChanged again, because Xamarin.Forms calls property-changed
        /// callbacks only when the value actually changes.
        /// </summary>
        void OnCheckedChanged(object sender, EventArgs<bool> e)
        {
            // we are unchecking values, let's not do anything

            if (!e.Value) return;
            var clickedRad = sender as CustomRadioButton;
            SelectedIndex = clickedRad.Id;

            foreach (var rad in rads)
            {
                if (!clickedRad.Id.Equals(rad.Id))
                {
                    rad.Checked = false;
                }
                else if(CheckedChanged != null)
                {
                    // Reports the position of the clicked button, which SelectedIndex now holds.
                    CheckedChanged(sender, rad.Id);
                }
            }
        }

        /// <summary>
        /// With -1, the method returns early and every button keeps its current Checked state. Any
        /// other value goes to CheckSelectedIndex, even when no buttons exist yet.
        /// </summary>
        private static void OnSelectedIndexChanged(BindableObject bindable, int oldvalue, int newvalue)
        {
            if (newvalue == -1)
                return;

            var view = bindable as BindableRadioGroup;
            CheckSelectedIndex(view);
        }

        /// <summary>
        /// Only ever sets Checked to true, and only on a button not already checked. The other
        /// buttons are unchecked by the resulting OnCheckedChanged call. An index outside the
        /// range checks nothing.
        /// </summary>
        private static void CheckSelectedIndex(BindableRadioGroup radButtons)
        {
            foreach (var rad in radButtons.rads)
            {
                if (rad.Id == radButtons.SelectedIndex && !rad.Checked)
                {
                    rad.Checked = true;
                }
            }                
        }
    }
}
