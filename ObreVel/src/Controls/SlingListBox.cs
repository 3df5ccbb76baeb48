/*
 * A ListBox with a sliding highlight and automatic horizontal scrolling. On a selection change,
 * the template part PART_runningFrame animates its left margin to sit under the selected item. If
 * that item comes too close to either edge of the SlingScrollViewer, PART_ItemsGrid animates its
 * margin sideways by the overrun. When that slide ends, or the next selection change cuts it
 * short, the shift is moved into the viewer's scroll offset and the grid's left margin goes back
 * to SideAutoMargin. The animating flag and the Overrun field carry this state between
 * ChangeScroll, BreakAnimation and OverrunAnimation_Completed.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;

namespace ObreVel.Controls
{
    public class SlingListBox : ListBox
    {
        /// <summary>
        /// Durations are in milliseconds and are passed to TimeSpan.FromMilliseconds; the other
        /// values are distances in device-independent pixels, used in margins.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register("AnimationDuration", typeof(int), typeof(SlingListBox), new UIPropertyMetadata(125));
        public static readonly DependencyProperty FrameShiftingProperty = DependencyProperty.Register("FrameShifting", typeof(int), typeof(SlingListBox), new UIPropertyMetadata(55));
        /// <summary>
        /// SideAutoMargin is both the distance from the viewport edges at which scrolling starts
        /// and the grid's resting left margin.
        /// </summary>
        public static readonly DependencyProperty SideAutoMarginProperty = DependencyProperty.Register("SideAutoMargin", typeof(int), typeof(SlingListBox), new UIPropertyMetadata(70));
        public static readonly DependencyProperty ItemOverrunProperty = DependencyProperty.Register("ItemOverrun", typeof(int), typeof(SlingListBox), new UIPropertyMetadata(140));
        public static readonly DependencyProperty SideAutoMarginAnimationDurationProperty = DependencyProperty.Register("SideAutoMarginAnimationDuration", typeof(int), typeof(SlingListBox), new UIPropertyMetadata(500));

        public int AnimationDuration
        {
            get { return (int)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }
        public int FrameShifting
        {
            get { return (int)GetValue(FrameShiftingProperty); }
            set { SetValue(FrameShiftingProperty, value); }
        }
        public int SideAutoMargin
        {
            get { return (int)GetValue(SideAutoMarginProperty); }
            set { SetValue(SideAutoMarginProperty, value); }
        }
        public int ItemOverrun
        {
            get { return (int)GetValue(ItemOverrunProperty); }
            set { SetValue(ItemOverrunProperty, value); }
        }
        public int SideAutoMarginAnimationDuration
        {
            get { return (int)GetValue(SideAutoMarginAnimationDurationProperty); }
            set { SetValue(SideAutoMarginAnimationDurationProperty, value); }
        }

        private bool animating = false;
        private double Overrun = 0;
        private FrameworkElement RunningFrame;

        private SlingScrollViewer Viewer;
        private FrameworkElement ItemsGrid;

        public SlingListBox()
        {

        }

        public override void OnApplyTemplate()
        {
            RunningFrame = this.GetTemplateChild("PART_runningFrame") as FrameworkElement;
            Viewer = this.GetTemplateChild("sv") as SlingScrollViewer;
            ItemsGrid = this.GetTemplateChild("PART_ItemsGrid") as FrameworkElement;

   
            
            
            base.OnApplyTemplate();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            BreakAnimation();



            if (RunningFrame != null && this.SelectedIndex >= 0)
            {
                // This 240 is used when containers have not been generated yet. Otherwise the
                // selected container's width stands for every item's width.
                double itemWidth = 240;
                ItemContainerGenerator generator = this.ItemContainerGenerator;
                if (generator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    FrameworkElement item = (generator.ContainerFromIndex(SelectedIndex) as FrameworkElement);
                    itemWidth = item.ActualWidth;
                }

                Thickness nt = RunningFrame.Margin;
                // Assumes the items sit left to right at equal width inside ItemsGrid, so
                // PART_ItemsGrid must exist whenever PART_runningFrame does.
                double newMargin = SelectedIndex * itemWidth + ItemsGrid.Margin.Left;
                nt.Left = newMargin + FrameShifting;
                RunningFrame.BeginAnimation(MarginProperty, MakeAnimation(nt, AnimationDuration, null));
                ChangeScroll(newMargin, itemWidth);
            }


        }

        /// <summary>
        /// With offset 0, viewport 800, SideAutoMargin 70 and ItemOverrun 140, an item at 720 with
        /// width 240 passes the left test (720 - 70 = 650). On the right it gives 720+240+140 - 870
        /// = 230, so the grid slides 230 left. With offset 500, an item at 400 gives -170, and the
        /// grid slides 170 right.
        /// </summary>
        private void ChangeScroll(double itemX, double itemWidth)
        {
            if(Viewer!=null)
            {

                bool update = false;
                Overrun = itemX - (Viewer.HorizontalOffset + SideAutoMargin);
                
                if(Overrun<0)
                {
                    update = true;
                }
                else
                {
                    Overrun = itemX + itemWidth + ItemOverrun - (Viewer.HorizontalOffset + Viewer.ViewportWidth + SideAutoMargin);
                    if (Overrun > 0)
                    {
                        update = true;
                    }
                }

                if (update && ItemsGrid!=null)
                {
                    Thickness nt = ItemsGrid.Margin;
                    // Shifting Right by the same amount as Left keeps the grid's width unchanged.
                    nt.Left -= Overrun;
                    nt.Right += Overrun;
                    animating = true;
                    ItemsGrid.BeginAnimation(MarginProperty, MakeAnimation(nt, SideAutoMarginAnimationDuration, OverrunAnimation_Completed));
                }
            }
        }
     


        private ThicknessAnimation MakeAnimation(Thickness to, double duration, System.EventHandler endEvent)
        {
            // The two ratios add up to 1, so the motion speeds up for 30% of the time and slows
            // down for the rest, with no constant-speed phase.
            ThicknessAnimation ta = new ThicknessAnimation(to, System.TimeSpan.FromMilliseconds(duration));
            ta.AccelerationRatio = 0.3;
            ta.DecelerationRatio = 0.7;
            if (endEvent != null)
                ta.Completed += endEvent;
            return ta;
        }
        private DoubleAnimation MakeAnimation(double to, double duration, System.EventHandler endEvent)
        {
            DoubleAnimation da = new DoubleAnimation(to, System.TimeSpan.FromMilliseconds(duration));
            da.AccelerationRatio = 0.2;
            da.DecelerationRatio = 0.7;
            if (endEvent != null) da.Completed += endEvent;
            return da;
        }
        private void BreakAnimation()
        {
            if (animating)
            {               
                // The margin is read before the animation is removed, because removal restores the
                // base value. If the grid was stopped at -45 with SideAutoMargin 70, it scrolls
                // 115 further and resets to 70, so the content stays where it was on screen.
                Overrun = SideAutoMargin - ItemsGrid.Margin.Left;
                ItemsGrid.BeginAnimation(MarginProperty, null);
                Viewer.ScrollToHorizontalOffset(Viewer.HorizontalOffset + Overrun);

                Thickness nt = ItemsGrid.Margin;
                nt.Left = SideAutoMargin;
                ItemsGrid.Margin = nt;
                animating = false;
            }
        }
        private void OverrunAnimation_Completed(object sender, System.EventArgs e)
        {
            if (animating)
            {
                // Here Overrun is still the full planned shift from ChangeScroll. The flag makes
                // this a no-op once BreakAnimation has already settled the shift.
                Viewer.ScrollToHorizontalOffset(Viewer.HorizontalOffset + Overrun);
                ItemsGrid.BeginAnimation(MarginProperty, null);
                Thickness nt = ItemsGrid.Margin;
                nt.Left = SideAutoMargin;
                ItemsGrid.Margin = nt;
                animating = false;
            }
        }




    }
}
