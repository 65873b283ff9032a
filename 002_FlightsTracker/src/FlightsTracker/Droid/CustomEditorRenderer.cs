/*
 * Android renderer for every Xamarin.Forms Editor. Once the native control exists, it sets the
 * control's background to transparent in place of the default native background.
 */
using FlightsTracker.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace FlightsTracker.Droid
{
	public class CustomEditorRenderer : EditorRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
		{
			base.OnElementChanged(e);

			if(Control != null)
			{
				//set the background color
				Control.SetBackgroundColor(Color.Transparent.ToAndroid());
			}
		}
	}
}
