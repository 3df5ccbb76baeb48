/*
 * Extends Slider with a hover preview and an animated length for the current value. Mouse movement
 * turns the pointer position into expectedValue, snapping it to ticks when enabled, and derives
 * expectedValueLabel and expectedLengthValue from it; a mouse press then copies that preview into
 * Value and ValueLabel. Whenever Value changes or the template is applied, ValueLabel and
 * lengthValue are recomputed, and the lengthValue setter starts the LengthValueAnimation
 * storyboard on the PART_CurrentLine template part. TicksLabels holds a comma-separated label
 * list, indexed like Ticks, whose first and last entries are copied into MinLabel and MaxLabel.
 */
using System.Windows.Controls.Primitives;
namespace ObreVel.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;


    public class RectangleSlider : Slider
    {
        /// <summary>
        /// Template part that StartLengthValueAnimation plays the storyboard on, and whose
        /// resources are searched first for that storyboard.
        /// </summary>
        private const string ElementName = "PART_CurrentLine";
        private const string AnimationName = "LengthValueAnimation";

        // Rendering
        public static DependencyProperty lengthValueProperty = DependencyProperty.Register("lengthValue", typeof(double), typeof(RectangleSlider));
        public static DependencyProperty ValueLabelProperty = DependencyProperty.Register("ValueLabel", typeof(string), typeof(RectangleSlider));

        //
        // lengthValue
        //
        public double lengthValue
        {
            get
            {
                return (double)GetValue(lengthValueProperty);
            }
            set
            {
                SetValue(lengthValueProperty, value);
                // The animation starts only through this CLR setter; the property is registered
                // without a change callback, so a value set by a binding, style or XAML attribute
                // is stored without starting it.
                StartLengthValueAnimation();
            }
        }

        public string ValueLabel
        {
            get
            {
                return (string)GetValue(ValueLabelProperty);
            }
            set
            {
                SetValue(ValueLabelProperty, value);
            }
        }

        //
        // Normal
        //
        public static DependencyProperty expectedLengthValueProperty =
           DependencyProperty.Register("expectedLengthValue", typeof(double), typeof(RectangleSlider));
        public static DependencyProperty expectedValueProperty =
           DependencyProperty.Register("expectedValue", typeof(double), typeof(RectangleSlider));
        public static DependencyProperty expectedValueLabelProperty =
           DependencyProperty.Register("expectedValueLabel", typeof(string), typeof(RectangleSlider));
        public static DependencyProperty TicksLabelsProperty =
           DependencyProperty.Register("TicksLabels", typeof(string), typeof(RectangleSlider), new PropertyMetadata(OnTicksLabelsChanged));
        public static DependencyProperty MinLabelProperty =
           DependencyProperty.Register("MinLabel", typeof(string), typeof(RectangleSlider));
        public static DependencyProperty MaxLabelProperty =
           DependencyProperty.Register("MaxLabel", typeof(string), typeof(RectangleSlider));
        
        //
        // expectedLengthValue
        //
        public double expectedLengthValue
        {
            get
            {
                return (double)GetValue(expectedLengthValueProperty);
            }
            set
            {
                SetValue(expectedLengthValueProperty, value);
            }
        }
        public double expectedValue
        {
            get
            {
                return (double)GetValue(expectedValueProperty);
            }
            set
            {
                SetValue(expectedValueProperty, value);
            }
        }
        public string expectedValueLabel
        {
            get
            {
                return (string)GetValue(expectedValueLabelProperty);
            }
            set
            {
                SetValue(expectedValueLabelProperty, value);
            }
        }

        public string TicksLabels
        {
            get
            {
                return (string)GetValue(TicksLabelsProperty);
            }
            set
            {
                SetValue(TicksLabelsProperty, value);
            }
        }

        // Runs on every change, also from XAML and bindings, which do not go through the setter.
        private static void OnTicksLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RectangleSlider slider = (RectangleSlider)d;
            // Split always returns at least one element, so both ends are always filled:
            // "Slow,Normal,Fast" gives MinLabel "Slow" and MaxLabel "Fast", a single "Only" gives
            // "Only" for both, and null or empty gives "" for both.
            string[] splitter = (slider.TicksLabels ?? "").Split( new char[] { ',' } );

            slider.MinLabel = splitter.Length > 0 ? splitter[0] : "";
            slider.MaxLabel = splitter.Length > 0 ? splitter[splitter.Length - 1] : "";
        }

        // Well, the label for min and max value.  It is for FFR/FFW even though it is not limited to.
        public string MinLabel
        {
            get
            {
                return (string)GetValue(MinLabelProperty);
            }
            set
            {
                SetValue(MinLabelProperty, value);
            }
        }

        public string MaxLabel
        {
            get
            {
                return (string)GetValue(MaxLabelProperty);
            }
            set
            {
                SetValue(MaxLabelProperty, value);
            }
        }

        /// <summary>
        /// Starts a lengthValue animation.
        /// </summary>
        private void StartLengthValueAnimation()
        {
            // GetTemplateChild returns null until the template has been applied, so a lengthValue
            // set earlier is only stored; OnApplyTemplate sets it again once the part exists.
            FrameworkElement element = GetTemplateChild(ElementName) as FrameworkElement;
            if (element != null)
            {
                Storyboard sb = GetCurrentStoryboard(ElementName, AnimationName);
                if (sb != null)
                {
                    element.BeginStoryboard(sb);
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Commits the preview computed by the last OnMouseMove before the base handler runs;
            // Slider coerces Value into Minimum..Maximum.
            Value = expectedValue;
            ValueLabel = expectedValueLabel;
            base.OnPreviewMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point mousePoint = e.GetPosition(this);

            if (Orientation == Orientation.Horizontal)
            {
                // The pointer is clamped to the control so the preview stays within
                // Minimum..Maximum; with Minimum 0, Maximum 100 and ActualWidth 200, X 50 gives 25
                // and X -10 gives 0.
                if (mousePoint.X < 0) mousePoint.X = 0;
                if (mousePoint.X > ActualWidth) mousePoint.X = ActualWidth;
                expectedValue = (Maximum - Minimum) * mousePoint.X / ActualWidth + Minimum;
            }
            else
            {
                // Vertically the top edge maps to Minimum and the bottom edge to Maximum, because
                // Y grows downwards.
                if (mousePoint.Y < 0) mousePoint.Y = 0;
                if (mousePoint.Y > ActualHeight) mousePoint.Y = ActualHeight;
                expectedValue = (Maximum - Minimum) * mousePoint.Y / ActualHeight + Minimum;
            }

            if (IsSnapToTickEnabled)
            {
                if (Ticks != null && Ticks.Count>0)
                {
                    // tickIndex ends on the last tick whose successor is still below the value, or
                    // on Ticks.Count when the value is past the last tick; t1 and t2 are then the
                    // two neighbours around the value, using Minimum before the first tick and
                    // Maximum after the last.
                    int tickIndex = 0;
                    while ((tickIndex + 1 < Ticks.Count && expectedValue > Ticks[tickIndex+1]))
                    {
                        tickIndex++;
                    }
                    if (expectedValue > Ticks[Ticks.Count - 1])
                    {
                        tickIndex = Ticks.Count;
                    }

                    double t1 = (tickIndex == 0 && expectedValue < Ticks[tickIndex]) ? Minimum : (tickIndex < Ticks.Count) ? Ticks[tickIndex] : Ticks[Ticks.Count - 1];
                    double t2 = (tickIndex == 0 && expectedValue < Ticks[tickIndex]) ? Ticks[tickIndex] : (tickIndex + 1 < Ticks.Count) ? Ticks[tickIndex + 1] : Maximum;

                    // Picks the nearer neighbour, ties going to t2. With Ticks 20,50,80, Minimum 0
                    // and Maximum 100: 60 gives tickIndex 1, t1 50, t2 80, ratio 0.33, so 50; 90
                    // gives tickIndex 3, t1 80, t2 100, ratio 0.5, so 100; 10 gives t1 0, t2 20,
                    // ratio 0.5, so 20.
                    expectedValue = (t1 == t2) ? 0 : ((expectedValue - t1) / (t2 - t1) < 0.5) ? t1 : t2;
                }
                else if (TickFrequency > 0)
                {
                    // Without explicit Ticks the value is rounded to a multiple of TickFrequency
                    // counted from zero, not from Minimum; Math.Round rounds halves to even, so 25
                    // with frequency 10 gives 20 while 35 gives 40.
                    expectedValue = Math.Round(expectedValue / TickFrequency) * TickFrequency;
                }
            }

            expectedValueLabel = ValueToLabel(expectedValue);
            if (Orientation == Orientation.Horizontal)
            {
                // expectedLengthValue is the pixel length from the Minimum end to the preview,
                // e.g. 25 on a 0..100 range across a 200-wide control gives 50.
                expectedLengthValue = ((expectedValue - Minimum) / (Maximum - Minimum) * ActualWidth);
            }
            else
            {
                expectedLengthValue = ((expectedValue - Minimum) / (Maximum - Minimum) * ActualHeight);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Convert the value to a string label to display in the DragPopup representing the HotPoint
        /// </summary>
        private string ValueToLabel(double value)
        {
            string label = "";
            
            if (IsSnapToTickEnabled)
            {
                if (TicksLabels != null && TicksLabels != "")
                {
                    // Labels are matched by exact equality with a tick, which holds for values
                    // snapped by OnMouseMove; any other value, or an index beyond the label list,
                    // yields an empty label. With Ticks 20,50,80 and TicksLabels
                    // "Slow,Normal,Fast", 50 gives "Normal".
                    int tickIndex = Ticks.IndexOf(value);
                    if (tickIndex < Int32.MaxValue && tickIndex > -1)
                    {
                        String[] splitTicksLabels = TicksLabels.Split( new char[] { ',' } );

                        label = (splitTicksLabels.Length > tickIndex) ? 
                            splitTicksLabels[tickIndex] : "";
                    }
                }
                else
                {
                    // Without labels the value is rounded to AutoToolTipPrecision decimal places
                    // and formatted with the current culture, e.g. 12.345 with precision 1 gives
                    // 12.3.
                    double round = Math.Round(value, AutoToolTipPrecision);
                    label = round.ToString();
                }
            }
            else
            {
                label = Math.Round(value, AutoToolTipPrecision).ToString();
            }

            return label;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ValueLabel = ValueToLabel(Value);
            if (Orientation == Orientation.Horizontal)
            {
                // An explicit Width is preferred because ActualWidth can still be 0 before the
                // first layout pass; setting lengthValue here, once the template part exists,
                // starts the animation.
                lengthValue = (Value - Minimum) / (Maximum - Minimum) * (double.IsNaN(Width) ? ActualWidth : Width);
            }
            else
            {
                lengthValue = (Value - Minimum) / (Maximum - Minimum) * (double.IsNaN(Height) ? ActualHeight : Height);
            }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            ValueLabel = ValueToLabel(newValue);
            if (Orientation == Orientation.Horizontal)
            {
                // Same scaling as in OnApplyTemplate, so every value change refreshes the label
                // and replays the length animation.
                lengthValue = (newValue - Minimum) / (Maximum - Minimum) * (double.IsNaN(Width) ? ActualWidth : Width);
            }
            else
            {
                lengthValue = (newValue - Minimum) / (Maximum - Minimum) * (double.IsNaN(Height) ? ActualHeight : Height);
            }
        }

        /// <summary>
        /// Returns the current storyboard from a representative name element and storyboard
        /// either from the element's resources by name or fall back on the application resources
        /// </summary>
        /// <param name="NameElement">The name of the element to get the representative storyboard for</param>
        /// <param name="NameStoryboard">The name of the storyboard to return the reference to</param>
        /// <returns>A storyboard</returns>
        private Storyboard GetCurrentStoryboard(string NameElement, string NameStoryboard)
        {
            if (NameElement != null)
            {
                FrameworkElement element = GetTemplateChild(NameElement) as FrameworkElement;
                if (element != null)
                {

                    Storyboard sb = element.Resources[NameStoryboard] as Storyboard;
                    if (sb != null)
                    {
                        return sb;
                    }

                }
            }

            // Reached when the template part is missing or holds no storyboard under that key; the
            // result may be null, which StartLengthValueAnimation treats as nothing to play.
            return Application.Current.Resources[NameStoryboard] as Storyboard;
        }
    }
}
