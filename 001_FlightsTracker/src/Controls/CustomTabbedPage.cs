/*
 * Adds four color settings for the tab bar and its icons to a tabbed page, stored as bindable
 * properties so XAML, styles or bindings can set them; the class only holds these values and
 * applies none itself.
 */
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class CustomTabbedPage : TabbedPage
	{
		/// <summary>
		/// Each property is keyed by the name of its wrapper via nameof; OneWay is only the default
		/// mode for bindings that name none.
		/// </summary>
		public static readonly BindableProperty TabbarBackgroundColorProperty =
			BindableProperty.Create(nameof(TabbarBackgroundColor), typeof(Color), typeof(CustomTabbedPage), default(Color), BindingMode.OneWay);
		public static readonly BindableProperty ActiveIconColorProperty =
			BindableProperty.Create(nameof(ActiveIconColor), typeof(Color), typeof(CustomTabbedPage), default(Color), BindingMode.OneWay);
		public static readonly BindableProperty NotActiveIconColorProperty =
			BindableProperty.Create(nameof(NotActiveIconColor), typeof(Color), typeof(CustomTabbedPage), default(Color), BindingMode.OneWay);
		public static readonly BindableProperty TabbarFixedColorProperty =
			BindableProperty.Create(nameof(TabbarFixedColor), typeof(Color), typeof(CustomTabbedPage), default(Color), BindingMode.OneWay);

		/// <summary>
		/// The wrappers use GetValue and SetValue rather than fields, so values from code and
		/// bindings share one store.
		/// </summary>
		public Color TabbarBackgroundColor
		{
			get { return (Color)GetValue(TabbarBackgroundColorProperty); }
            set { SetValue(TabbarBackgroundColorProperty, value); }
		}		

		public Color ActiveIconColor
		{
			get { return (Color)GetValue(ActiveIconColorProperty); }
			set { SetValue(ActiveIconColorProperty, value); }
		}

		public Color NotActiveIconColor
		{
			get { return (Color)GetValue(NotActiveIconColorProperty); }
			set { SetValue(NotActiveIconColorProperty, value); }
		}

		public Color TabbarFixedColor
		{
			get { return (Color)GetValue(TabbarFixedColorProperty); }
			set { SetValue(TabbarFixedColorProperty, value); }
		}
	}
}
