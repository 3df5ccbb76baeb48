/*
 * A button that, when clicked, raises the Click handlers of an optional target button and then its
 * own Click, either at once or after a delay in milliseconds held in Delay. OnClick chooses the
 * path. With a positive Delay the same two steps run later in the delayTimer's Tick handler, which
 * stops the timer first so that each started delay fires once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObreVel.Controls
{
    public class DelayButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// Registered under the name Delay with a default of 0, so a button with no delay set acts
        /// immediately.
        /// </summary>
        public static DependencyProperty delayProperty =
            DependencyProperty.Register("Delay",
            typeof(int),
            typeof(DelayButton),
            new PropertyMetadata(0));

        public int Delay
        {
            get { return (int)GetValue(delayProperty); }
            set { SetValue(delayProperty, value); }
        }

        public static DependencyProperty TargetButtonProperty =
            DependencyProperty.Register("TargetButton",
            typeof(System.Windows.Controls.Button),
            typeof(DelayButton));

        public System.Windows.Controls.Button TargetButton
        {
            get { return (Button)GetValue(TargetButtonProperty); }
            set { SetValue(TargetButtonProperty, value); }
        }
        private System.Windows.Forms.Timer delayTimer = new System.Windows.Forms.Timer();

        public DelayButton()
        {
            delayTimer.Stop();
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
        }
        private void delayTimer_Tick(object sender, EventArgs e)
        {
            delayTimer.Stop();
            if (TargetButton != null)
            {
                // Raising ClickEvent directly runs the target's Click handlers without calling the
                // target's own OnClick.
                RoutedEventArgs newEventArgs = new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, TargetButton);
                TargetButton.RaiseEvent(newEventArgs);
            }
            base.OnClick();
        }

        protected override void OnClick()
        {
            if( Delay > 0 )
            {
                // A Windows Forms timer rejects an Interval below 1, which the Delay > 0 test
                // rules out.
                delayTimer.Interval = Delay;
                delayTimer.Start();
            }
            else
            {
                if (TargetButton != null)
                {
                    RoutedEventArgs newEventArgs = new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, TargetButton);
                    TargetButton.RaiseEvent(newEventArgs);
                }
                base.OnClick();
            }
        }
    }
}
