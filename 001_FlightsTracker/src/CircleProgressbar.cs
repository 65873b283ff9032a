using Xamarin.Forms;

namespace FlightsTracker
{
	/// <summary>
	/// Circle progress bar.
	/// </summary>
	public class CircleProgressbar : View
	{
		public bool isDisposed { get; set; }

		/// <summary>
		/// Gets or sets the max value.
		/// </summary>
		/// <value>The max value.</value>
		public double MaxValue { get; set; }

		/// <summary>
		/// Gets or sets the minimum value.
		/// </summary>
		/// <value>The minimum value.</value>
		public double MinValue { get; set; }

		/// <summary>
		/// Current Value binable property
		/// </summary>
		public static readonly BindableProperty CurValueProperty = BindableProperty.Create(
			propertyName: "CurValue",
			returnType: typeof(double),
			declaringType: typeof(CircleProgressbar),
			defaultValue: 1.0,
			defaultBindingMode: BindingMode.TwoWay		
		);
        
        /// <summary>
        /// Gets or sets the current value of Circle progress bar.
        /// </summary>
        /// <value>The current value.</value>
        public double CurValue
        {
			get {
				return (double)(GetValue(CurValueProperty));
			}
			// Values below 0 or above 1 are clamped, so the bar always shows a fraction from 0 to
			// 1; MinValue and MaxValue play no part in this.
			set {
				if (value < 0)
					value = 0;

				if (value > 1)
					value = 1;
					
				SetValue(CurValueProperty, value);
				// Raised by hand as well, after SetValue, so a listener on "CurValue" is notified
				// on every assignment.
				OnPropertyChanged ("CurValue");
			}
        }

		public CircleProgressbar() {
		}
		
	}
}
