/*
 * A RepeatButton that records its Interval once initialized and restores it on every mouse up. It
 * raises Click only when Opacity, truncated to an int, equals 1.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObreVel.Controls
{
    public class RepeatScrollButton : RepeatButton
    {
        private int _baseInterval;
        private int _stepsPerClick = 5;
        private double _floatInterval;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _baseInterval = this.Interval;
        }

        protected override void OnClick()
        {
            // The cast truncates, so an Opacity of 0.99 gives 0 and the click is dropped, while
            // exactly 1 passes.
            if ((int)this.Opacity == 1) // disabled or enabled
                base.OnClick();
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            this.Interval = _baseInterval; // Reset button interval
            base.OnMouseUp(e);
        }
    }
}
