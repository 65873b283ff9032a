using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FlightsTracker
{
	/// <summary>
	/// Suggestion list of the older search pages. OnItemSelected passes the tap's
	/// ItemTappedEventArgs as its sender.
	/// </summary>
	public class FilterLayout : ListView
	{
		public event EventHandler OnItemSelected;

		public FilterLayout ()
		{
			ItemTemplate = new DataTemplate (() => {
				var cell = new TextCell ();
				cell.SetBinding (TextCell.TextProperty, nameof (FilterDataModel.Text));
				return cell;
			});
			ItemTapped += (sender, e) => OnItemSelected?.Invoke (e, EventArgs.Empty);
		}

		public void setData (List<FilterDataModel> data)
		{
			ItemsSource = data;
		}
	}
}
