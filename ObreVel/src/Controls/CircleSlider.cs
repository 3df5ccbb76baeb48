/*
 * Makes a Slider act as a dial. The pointer's angle around the control's centre is measured in
 * degrees, clockwise from the right and relative to angleBegin, and is mapped onto 0 to 100 across
 * the arc from angleBegin to angleEnd. A Windows Forms timer samples the pointer every 100 ms and
 * writes expectedValue, mouse moves write it too, and a left press or drag writes Value. On every
 * render size change, a Pie covering the same arc is built off-screen and its geometry becomes the
 * clip, so only that sector of the slider is drawn.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Media;
using System.Windows.Input;


namespace ObreVel.Controls
{
    public class CircleSlider : Slider 
    {
        public static DependencyProperty angleEndProperty = DependencyProperty.Register("angleEnd", typeof(double), typeof(CircleSlider));
        public static DependencyProperty angleBeginProperty = DependencyProperty.Register("angleBegin", typeof(double), typeof(CircleSlider));
        public static DependencyProperty expectedValueProperty = DependencyProperty.Register("expectedValue", typeof(double), typeof(CircleSlider));

        public double angleEnd { get { return (double)GetValue(angleEndProperty); } set { SetValue(angleEndProperty, value); InvalidateVisual(); } }
        public double angleBegin { get { return (double)GetValue(angleBeginProperty); } set { SetValue(angleBeginProperty, value);} }
        public double expectedValue { get { return (double)GetValue(expectedValueProperty); } set { SetValue(expectedValueProperty, value); } }


        /// <summary>
        /// Windows Forms timer ticks arrive through the creating thread's message loop, so
        /// timer_Tick runs on the UI thread and may set dependency properties.
        /// </summary>
        System.Windows.Forms.Timer timer;

        public CircleSlider()
        {
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            // A started timer keeps the slider alive, so it polls only while the slider is shown.
            Loaded += delegate { timer.Start(); };
            Unloaded += delegate { timer.Stop(); };
        }

        /// <summary>
        /// Folds acos of |x|/r, which lies between 0 and 90, into a full 0 to 360 angle by
        /// quadrant, then makes it relative to angleBegin. For example, with angleBegin 135 a
        /// pointer up-left at (-50, -50) gives 45, then 225, then 90, and 90*100/270 is about 33.3
        /// when angleEnd is 405. With the pointer exactly on the centre, r is 0 and the result is
        /// NaN.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            double endV = 0;
            Point mousePos = Mouse.GetPosition(this);
            double x = mousePos.X - ActualWidth / 2;
            double y = mousePos.Y - ActualHeight / 2;
            double r = Math.Sqrt(x * x + y * y);
            double value = Math.Acos(Math.Abs(x / r)) / Math.PI * 180;
            if (x < 0 && y > 0)
                value = 180 - value;
            if (x < 0 && y < 0)
                value += 180;
            if (x > 0 && y < 0)
                value = 360 - value;
            value -= angleBegin;
            if (value < 0)
                value = 360 + value;


            int state;
            if (value > angleEnd - angleBegin)
                state = 1;
            else
            {
                state = 0;
            }
            

            switch(state)              
            {
                case 0:
                    endV = value * 100 / (angleEnd - angleBegin);
                    break;
                case 1:
                    // In the gap past angleEnd, the result falls from 100 at angleEnd back to 0 at
                    // angleBegin. With angleBegin 135 and angleEnd 405 the gap is 90 degrees, and
                    // a pointer straight below (90, wrapped to 315) gives 45*100/90 = 50.
                    endV = (360 - value) * 100 / (360 - angleEnd + angleBegin);
                    break;
            }

 
            expectedValue = endV;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            Size newSize = sizeInfo.NewSize;
            // The Pie never joins the visual tree: setting RenderSize gives it the ActualWidth and
            // ActualHeight its geometry is built from. A value of 100 out of 0 to 100 ends the
            // sector at angleEnd, and value2, left at 0, starts it at angleBegin.
            Pie pie = new Pie();
            pie.angleBegin = angleBegin;
            pie.angleEnd = angleEnd;
            pie.value = 100;
            pie.maxValue = 100;
            pie.minValue = 0;
            pie.Height = newSize.Height;
            pie.Width = newSize.Width;
            pie.RenderSize = newSize;

            this.Clip = pie.RenderedGeometry;
            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            MouseButtonEventArgs buttonArgs = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);


            expectedValue = ValueAtMousePos(buttonArgs);

            if (e.LeftButton == MouseButtonState.Pressed)
                Value = ValueAtMousePos(buttonArgs);
            base.OnMouseMove(e);

        }

        /// <summary>
        /// Uses the same angle fold as timer_Tick but has no gap case, so a point past angleEnd
        /// scales above 100; with a 270-degree arc, 300 degrees past angleBegin gives about 111.
        /// </summary>
        private double ValueAtMousePos(MouseButtonEventArgs e)
        {
            Point mousePos = e.GetPosition(this);
            double x = mousePos.X - ActualWidth / 2;
            double y = mousePos.Y - ActualHeight / 2;
            double value = Math.Acos(Math.Abs(x / Math.Sqrt(x * x + y * y))) / Math.PI * 180;
            if (x < 0 && y > 0)
                value = 180 - value;
            if (x < 0 && y < 0)
                value += 180;
            if (x > 0 && y < 0)
                value = 360 - value;
            value -= angleBegin;
            if (value < 0)
                value = 360 + value;

            return value * 100 / (angleEnd - angleBegin);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Value = ValueAtMousePos(e);
            base.OnMouseLeftButtonDown(e);
        }


        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

    }
}
