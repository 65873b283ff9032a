using Xamarin.Forms;

namespace FlightsTracker
{
	/// <summary>
	/// Loading circle of the older pages, filled by Progress from 0 to 1.
	/// </summary>
	public class CircleLoderView : View
	{
		public static readonly BindableProperty ProgressProperty =
			BindableProperty.Create (nameof (Progress), typeof (double), typeof (CircleLoderView), 0d);

		public double Progress {
			get { return (double)GetValue (ProgressProperty); }
			set { SetValue (ProgressProperty, value); }
		}
	}
}
