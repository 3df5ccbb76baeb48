/*
 * A Grid holding one 200 by 200 rectangle whose top-left corner follows the mouse pointer through
 * its margin. The rectangle is filled with the PrimaryBrush resource when the lookup finds one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObreVel.Controls
{
     public class ScrollableGrid : Grid
     {
         private Rectangle _frame;
         private double _frameWidth;
         private double _frameHeight;
         private double _newPosX;
         private double _newPosY;

         public ScrollableGrid()
         {
             _frameWidth = 200;
             _frameHeight = 200;

             _frame = new Rectangle();
             _frame.Width = _frameWidth;
             _frame.Height = _frameHeight;
             _frame.HorizontalAlignment = HorizontalAlignment.Left;
             _frame.VerticalAlignment = VerticalAlignment.Top;
             // In the constructor the grid has no parent yet, so the lookup reaches only its own,
             // application and system resources; a missing key leaves Fill unset.
             Brush b = this.TryFindResource("PrimaryBrush") as Brush;
             if (b != null)
                 _frame.Fill = b;
             this.Children.Add(_frame);
         }

         private void SetFrameTo(double x, double y)
         {
             // The alignments are Left and Top, so the left and top margins place the corner
             // directly; a pointer at (50, 30) puts it at (50, 30).
             _frame.Margin = new Thickness(x, y, 0, 0);
         }

         protected override void OnMouseMove(MouseEventArgs e)
         {
             SetFrameTo(e.GetPosition(this).X, e.GetPosition(this).Y);
             base.OnMouseMove(e);
         }
     }
}
