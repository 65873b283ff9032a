/*
 * Draws a TimeProgressControl on Android as an arc of dots. Dots in the empty colour trace the
 * whole arc, and dots in the fill colour cover the leading fraction given by TimeProgress.
 * OnElementChanged copies the colours and progress from the control and subscribes to its property
 * changes. Handle_PropertyChanged refreshes those fields and invalidates the view, so OnDraw
 * repaints with them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof (FlightsTracker.Controls.TimeProgressControl), typeof (FlightsTracker.Droid.Renderers.TimeProgressRenderer))]

namespace FlightsTracker.Droid.Renderers
{
	using System;
	using System.ComponentModel;
	using Android.Graphics;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;
	using View = Xamarin.Forms.View;
	using Color = Xamarin.Forms.Color;
	using Controls;

	public	class TimeProgressRenderer : Xamarin.Forms.Platform.Android.ViewRenderer
	{

		private Color _fillColor;

		private Color _emptyColor;

		protected override void OnElementChanged (ElementChangedEventArgs<View> e)
		{

			base.OnElementChanged (e);
			TimeProgressControl element = (TimeProgressControl)e.NewElement;
			var density = Resources.DisplayMetrics.Density;
			if (density != 0)
			{
				RADIUS *= density;
			}

			if (e.OldElement != null)
			{
				// Unsubscribe
				e.OldElement.PropertyChanged -= Handle_PropertyChanged;
			}
			if (e.NewElement != null)
			{
				// Subscribe
				e.NewElement.PropertyChanged += Handle_PropertyChanged;
				element = (TimeProgressControl)e.NewElement;
				// Colours and progress are read from the control as it is now; later changes
				// come through Handle_PropertyChanged.
				_fillColor = element.FillColor;
				_emptyColor = element.EmptyColor;
				_progress = element.TimeProgress;
				Element.BackgroundColor = Color.Transparent;
			}
		}

		protected override void OnDraw (Android.Graphics.Canvas canvas)
		{
			base.OnDraw (canvas);
			RADIUS = Math.Min (canvas.Width, canvas.Height) / 2 - PEN_WIDTH / 2;
			// The radius OnDraw uses is half the canvas height.
			RADIUS = canvas.Height / 2;
			// The centre is shifted up and left by half the pen width.
			var centerX = canvas.Width / 2 - (int)PEN_WIDTH / 2;
			var centerY = canvas.Height / 2 - (int)PEN_WIDTH / 2;

			if (Element != null)
			{
				var paint = new Paint();
				paint.Color = _emptyColor.ToAndroid();
				paint.AntiAlias = true;
				paint.StrokeWidth = 1;
				var emptyPointsCount = 0;
				// Draws one dot per degree from 155 to 384, which is 230 dots. Because Android's y
				// axis points down, the arc runs from lower left over the top to lower right,
				// leaving a gap at the bottom.
				for (int i = 155; i < 385 ; i++)
				{
					emptyPointsCount++;
					double px = centerX + RADIUS * Math.Cos((Math.PI / 180) * i);
					double py = centerY + RADIUS * Math.Sin((Math.PI / 180) * i);
					canvas.DrawCircle((float)px, (float)py, PEN_WIDTH, paint);
				}

				paint.Color = _fillColor.ToAndroid();
				paint.AntiAlias = true;
				paint.StrokeWidth = 1;
				var fillPointCount = 0;
				for (int i = 155; i < 385 ; i++)
				{
					fillPointCount++;
					// A dot is filled while its count is below 230 × progress. For example,
					// progress 0.5 fills dots 1 to 114, and progress 1 fills 229 of the 230 dots.
					if (fillPointCount < emptyPointsCount * _progress)
					{
						double px = centerX + RADIUS * Math.Cos((Math.PI / 180) * i);
						double py = centerY + RADIUS * Math.Sin((Math.PI / 180) * i);
						canvas.DrawCircle((float)px, (float)py, PEN_WIDTH, paint);
					}
				}
			}
		}

		void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "FillColor" || e.PropertyName == "EmptyColor")
			{
				var view = sender as TimeProgressControl;
				_fillColor = view.FillColor;
				_emptyColor = view.EmptyColor;
				this.Invalidate();
			}
			if (e.PropertyName == "TimeProgress")
			{
				var view = sender as TimeProgressControl;
				if (view == null||Element==null)
				{
					return;
				}
				_progress = view.TimeProgress;
	
				this.Invalidate();
			}
		}

		private double RADIUS = 200d;
		private float PEN_WIDTH = 10f;
		/// <summary>
		/// The drawing treats this as a fraction, where 1 fills the arc. Until the control supplies
		/// a value, the arc is drawn full.
		/// </summary>
		private double _progress = 1f;
	}
}
