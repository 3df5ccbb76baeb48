/*
 * A Shape that fills a pie sector of the ellipse inscribed in its render size. The sector runs
 * between the angles given by value2 and value, each scaled by the min-to-max range onto the arc
 * from angleBegin to angleEnd, in degrees clockwise from the positive x axis. DefiningGeometry
 * builds a wedge whose outer points lie far outside the ellipse and intersects it with the
 * ellipse. RenderedGeometry rebuilds that geometry on every read, which lets CircleSlider use a
 * Pie that never goes through layout as its clip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System;
namespace ObreVel.Controls
{

    public class Pie : Shape
    {
        public static DependencyProperty angleBeginProperty = DependencyProperty.Register("angleBegin", typeof(double), typeof(Pie));
        public static DependencyProperty angleEndProperty = DependencyProperty.Register("angleEnd", typeof(double), typeof(Pie));
        public static DependencyProperty minValueProperty = DependencyProperty.Register("minValue", typeof(double), typeof(Pie));
        public static DependencyProperty maxValueProperty = DependencyProperty.Register("maxValue", typeof(double), typeof(Pie));
        public static DependencyProperty valueProperty = DependencyProperty.Register("value", typeof(double), typeof(Pie));
        public static DependencyProperty value2Property = DependencyProperty.Register("value2", typeof(double), typeof(Pie));

        public double angleBegin { get { return (double)GetValue(angleBeginProperty); } set { SetValue(angleBeginProperty, value); InvalidateVisual(); } }
        public double angleEnd { get { return (double)GetValue(angleEndProperty); } set { SetValue(angleEndProperty, value); InvalidateVisual(); } }
        public double minValue { get { return (double)GetValue(minValueProperty); } set { SetValue(minValueProperty, value); InvalidateVisual(); } }
        public double maxValue { get { return (double)GetValue(maxValueProperty); } set { SetValue(maxValueProperty, value); InvalidateVisual(); } }
        public double value { get { return (double)GetValue(valueProperty); } set { SetValue(valueProperty, value); InvalidateVisual(); } }
        public double value2 { get { return (double)GetValue(value2Property); } set { SetValue(value2Property, value); InvalidateVisual(); } }

        public Pie() { }

        /// <summary>
        /// Every dependency property change requests a repaint, including values set by bindings or
        /// styles that never pass through the CLR setters.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            InvalidateVisual(); 
        }

        private Geometry _geometry;
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The value itself, not value minus minValue, is divided by the range, and
                // maxValue must differ from minValue. With min 0, max 100, angleBegin 135,
                // angleEnd 405 and value 50, the end angle is 135 + 270*0.5 = 270.
                double startAngle = angleBegin + (angleEnd - angleBegin) * value2 / (maxValue - minValue);
                double endAngle = angleBegin + (angleEnd - angleBegin) * value / (maxValue - minValue);

                PathGeometry path = new PathGeometry();
                EllipseGeometry ellipse = new EllipseGeometry(new Rect(0, 0, this.ActualWidth, this.ActualHeight));
                PathFigure figure = new PathFigure();
                figure.StartPoint = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

                // Places five points at 0, 1/4, 1/2, 3/4 and 1 of the span, at three radii from
                // the centre. Each chord between neighbours stays outside the ellipse; for a
                // 270-degree span the steps are 67.5 degrees, and each chord's midpoint sits at
                // about 2.5 radii.
                for (int i = 0; i <= 4; i++)
                {
                    double radians = Math.PI * (startAngle + (double)i / 4 * (endAngle - startAngle)) / 180;
                    // The segments are unstroked and the figure is left open; the fill closes it
                    // back to the centre.
                    LineSegment line = new LineSegment(new Point(this.ActualWidth * (0.5 + 1.5 * Math.Cos(radians)), this.ActualHeight * (0.5 + 1.5 * Math.Sin(radians))), false);

                    figure.Segments.Add(line);
                }
                path.Figures.Add(figure);
                CombinedGeometry g = new CombinedGeometry(GeometryCombineMode.Intersect, path, ellipse);
                _geometry = g;
                return _geometry;
            }
        }

        public override Geometry RenderedGeometry
        {
            get { return DefiningGeometry; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // An unbounded side (in a stack panel or scroll viewer) takes no room.
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

    } // Pie
    
} // ObreVel.Controls
