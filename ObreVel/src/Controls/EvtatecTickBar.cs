using System.Windows.Controls.Primitives;
namespace ObreVel.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Draws a text label under each tick, taking the labels in order from the comma-separated
    /// Labels string.
    /// </summary>
    public class EvtatecTickBar : TickBar
    {        
        // Public fields to add a list of labels to the tick bar.
        // The property is to be used in XAML.
        public string Labels
        {
            get { return (string)GetValue(LabelsProperty); }
            set
            {
                SetValue(LabelsProperty, value);
                InvalidateVisual();
            }
        }

        public static DependencyProperty LabelsProperty =
        DependencyProperty.Register("Labels", typeof(string), typeof(EvtatecTickBar));

        // Draws the labels on Evtatec UI skins.  Currently Color brush, position and typeface are hard coded.
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (Ticks != null && Labels != null)
            {
                string[] splitter = Labels.Split( new char[] { ',' } );

                for (int i = 0; i < Ticks.Count; i++)
                {
                    // Ticks beyond the number of labels stay unlabeled, and surplus labels are
                    // ignored.
                    if (i < splitter.Length)
                    {
                        FormattedText label = new FormattedText(splitter[i], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Verdana"), 10, Brushes.Green);
                        // Centres the label on its tick inside the track, which is inset by half
                        // of ReservedSpace on each side. With Minimum 0, Maximum 10, a tick at 5,
                        // ActualWidth 110 and ReservedSpace 10, the tick sits at 55 and the label
                        // starts at 55 minus half its width.
                        double x = (Ticks[i] - Minimum) / (Maximum - Minimum) * (ActualWidth - ReservedSpace) + ReservedSpace / 2 - label.Width / 2;
                        
                        dc.DrawText(label, new Point(x, 50));
                    }
                }
            }
        }

    }
}
