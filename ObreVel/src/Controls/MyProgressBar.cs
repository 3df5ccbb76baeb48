/*
 * Draws ten side-by-side bars of rising height over the default ProgressBar rendering. Bar i is
 * filled with the PrimaryBrush application resource once Value reaches i tenths of the range, and
 * with ShadowBrush otherwise.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace ObreVel.Controls
{
    public class MyProgressBar : ProgressBar
    {
        static MyProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyProgressBar), new FrameworkPropertyMetadata(typeof(MyProgressBar)));
        }
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            double total = 10;             
            // Each bar and each gap is ActualWidth/20 wide; at a width of 200, the 10-wide bars
            // start at 0, 20, and so on up to 180.
            double size = ActualWidth / (total*2);             
            for (double i = 1; i <= total; i++)             
            {                 
                // With Minimum 0 and Maximum 100, a Value of 35 fills bars 1 to 3 (thresholds 10,
                // 20 and 30); bar i is i/10 of the height and rests on the bottom edge.
                if (Value >= (Maximum - Minimum) / total * i)
                {
                    Brush b = Application.Current.Resources["PrimaryBrush"] as Brush;
                    dc.DrawRectangle(b, null, new Rect((i - 1) * 2 * size, ActualHeight * (1 - i / total), size, ActualHeight * i / total));;                 
                }                 
                else                 
                { 
                    Brush b = Application.Current.Resources["ShadowBrush"] as Brush;                     
                    dc.DrawRectangle(b, null, new Rect((i - 1) * 2 * size, ActualHeight * (1 - i / total), size, ActualHeight * i / total));             
                }             
            }
      
        }

    }
}
