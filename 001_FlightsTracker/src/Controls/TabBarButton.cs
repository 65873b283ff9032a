/*
 * A tab button drawn through NControl. Its Content is shown at full opacity when IsSelected is
 * true and dimmed to 0.4 otherwise. A touch brings Content back to full opacity at once, without
 * changing IsSelected.
 */
using System.Collections.Generic;
using NControl.Abstractions;
using NGraphics;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class TabBarButton : NControlView
    {
        private bool _isSelected;

        public TabBarButton()
        {
            Padding = new Thickness(5);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                UpdateSelectedState();
            }
        }

        public override bool TouchesBegan(IEnumerable<NGraphics.Point> points)
        {
            base.TouchesBegan(points);
            Content.Opacity = 1;
            return false;
        }

        /// <summary>
        /// This dereferences Content, so Content must be assigned before IsSelected is set or a
        /// touch arrives.
        /// </summary>
        public void UpdateSelectedState()
        {
            if (IsSelected)
            {
                Content.Opacity = 1;
            }
            else
            {
                Content.Opacity = 0.4;
            }
        }
    }

    public class TabBarIndicator : View
    {
    }
}
