/*
 * A ScrollViewer whose ChangeScroll looks up the template's horizontal scroll bar and animates its
 * Value to 100 over 1.5 seconds. Nothing happens when that part is missing or is not a ScrollBar.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
namespace ObreVel.Controls
{
    public class SlingScrollViewer : ScrollViewer
    {

        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);
        }

        public void ChangeScroll(double itemX)
        {
 
            ScrollBar horizontalBar = this.GetTemplateChild("PART_HorizontalScrollBar") as ScrollBar;

            if (horizontalBar != null)
            {
                horizontalBar.SmallChange = 0.01;
                horizontalBar.BeginAnimation(ScrollBar.ValueProperty, MakeAnimation(100, 1500, null));
            }
        }

        private DoubleAnimation MakeAnimation(double to, double duration, System.EventHandler endEvent)
        {
            // The motion speeds up over the first 20% of the duration, holds a steady speed for
            // 10% and slows down over the last 70%.
            DoubleAnimation da = new DoubleAnimation(to, System.TimeSpan.FromMilliseconds(duration));
            da.AccelerationRatio = 0.2;
            da.DecelerationRatio = 0.7;
            if (endEvent != null) da.Completed += endEvent;
            return da;
        }


    }
}
