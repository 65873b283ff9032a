/*
 * View that carries a progress value and two colors as bindable properties for a renderer or style
 * to use. It has no layout, drawing or event logic of its own in this class.
 */
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class TimeProgressControl : View
    {
		/// <summary>
		/// Defaults to 1, and no validation or coercion is registered, so any double, including
		/// values outside 0 to 1, is stored as given.
		/// </summary>
		public static readonly BindableProperty TimeProgressProperty = BindableProperty.Create(propertyName: nameof(TimeProgress), returnType: typeof(double), declaringType: typeof(TimeProgressControl), defaultValue: 1d, defaultBindingMode: BindingMode.OneWay);
		/// <summary>
		/// Both colors default to default(Color) and bind one-way, so the page supplies them and
		/// changes made here are not sent back.
		/// </summary>
		public static readonly BindableProperty EmptyColorProperty = BindableProperty.Create(propertyName: nameof(EmptyColor), returnType: typeof(Color), declaringType: typeof(TimeProgressControl), defaultValue: default(Color), defaultBindingMode: BindingMode.OneWay);
		public static readonly BindableProperty FillColorProperty = BindableProperty.Create(propertyName: nameof(FillColor), returnType: typeof(Color), declaringType: typeof(TimeProgressControl), defaultValue: default(Color), defaultBindingMode: BindingMode.OneWay);

        public double TimeProgress
        {
            get
            {
                return (double)GetValue(TimeProgressProperty);
            }
            set
            {
                SetValue(TimeProgressProperty, value);
            }
        }

        public Color EmptyColor
        {
            get
            {
                return (Color)GetValue(EmptyColorProperty);
            }
            set
            {
                SetValue(EmptyColorProperty, value);
            }
        }

        public Color FillColor
        {
            get
            {
                return (Color)GetValue(FillColorProperty);
            }
            set
            {
                SetValue(FillColorProperty, value);
            }
        }
    }
}
