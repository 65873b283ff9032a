/*
 * Shows one list row bound to a ListDataModel, passing its check control's OnChecked on as
 * OnItemSelected. A one-shot timer later ticks the check when isActive is 1 and fills the time
 * labels.
 */
using System;
using Xamarin.Forms;

namespace FlightsTracker
{
    public partial class CustomCell : ViewCell
    {
        public EventHandler OnItemSelected;

        public CustomCell()
        {
			InitializeComponent();
            trackCheck.OnChecked += OnItemSelectedFunction;
            // Fires once, 0.02 s after construction; if BindingContext is still null then, the
            // cell stays unfilled.
            Device.StartTimer(TimeSpan.FromSeconds(.02), OnTimer);
            
        }

        bool OnTimer()
        {
            ListDataModel dmt = (ListDataModel)BindingContext;
            if (dmt != null) {
                if(dmt.isActive == 1)
                    trackCheck.setCheck(1);
            } 
            ListDataModel dm = (ListDataModel)BindingContext;
            if (dm != null){ 
                departureLabel.Text = Functions.getTimeFormatByString(dm.departureTime);
                arrivalLabel.Text = Functions.getTimeFormatByString(dm.arrivalTime);
            }
            // Returning false stops the timer, so later BindingContext changes are not shown.
            return false;
        }

        void OnItemSelectedFunction(object sender, EventArgs e)
        {
            // Without subscribers the check event is simply dropped.
            if (OnItemSelected != null)
                OnItemSelected(this, new EventArgs());
        }

        public object getElement(int colIndex) 
        {
            // colIndex must lie within rowGrid's children.
            return rowGrid.Children[colIndex];
        }
    }

}
