using System.Linq;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    internal class StackLayoutEx : StackLayout
    {
        /// <summary>
        /// Spreads the parent's leftover width evenly across the children. For example, with a
        /// parent 300 wide and children 80 and 100 wide, there are 120 spare, so 60 each. The first
        /// child becomes 140 wide; the second moves right by 60 and becomes 160 wide.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            // First call the base version so you get the basic layout
            base.LayoutChildren(x, y, width, height);
            // Get the width of all the children and sum them up
            var childrenWidth = Children.Sum(t => t.Width);
            //The parent's width
            var parentWidth = (Parent as View).Width;

            /* See if the StackLayout needs to be expanded */
            if (childrenWidth < parentWidth)
            {
                /* Calculate how much wider the children layouts need to be so that the 
                    total children width equals the parent width */

                double additionalWidthPerChild = (parentWidth - childrenWidth) / Children.Count;
                // Each child moves right by the total width added to the children before it.
                double additiveX = 0;
                // When the children are as wide as or wider than the parent, nothing is changed.
                // Children are never shrunk. With no children the loop never runs. The Parent must
                // be a View.
                foreach (var child in Children)
                {
                    /* Position each child further right from the original layout */
                    child.Layout(new Rectangle(child.X + additiveX, child.Y, child.Width + additionalWidthPerChild, child.Height));
                    /* Then adjust the padding between children so they are spread properly */
                    additiveX += additionalWidthPerChild;
                }
            }
        }
    }
}
