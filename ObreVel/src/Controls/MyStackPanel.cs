/*
 * A virtualizing stack panel that, on each arrange pass, selects the first child whose MaxHeight
 * exceeds SelectionSwitchSize and is not yet selected. Each mouse move over the panel invalidates
 * arrange, so this check reruns as the pointer moves. MySetZIndex sets the z-index of a child by
 * its index.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObreVel.Controls
{
    public class MyStackPanel : VirtualizingStackPanel
    {
        /// <summary>
        /// Indicates how precisely selection is changed
        /// </summary>
        public static readonly DependencyProperty SelectionSwitchSizeProperty = DependencyProperty.Register("SelectionSwitchSize", typeof(int), typeof(MyStackPanel), new UIPropertyMetadata(199));


        public int SelectionSwitchSize
        {
            get { return (int)GetValue(SelectionSwitchSizeProperty); }
            set { SetValue(SelectionSwitchSizeProperty, value); }
        }

        /// <summary>
        /// Holds the last z-index passed to MySetZIndex and is raised by one each time an arrange
        /// pass selects an item.
        /// </summary>
        private int z;

        public MyStackPanel()
        {

            MouseMove += new MouseEventHandler(MyStackPanel_MouseMove);
        }


        void MyStackPanel_MouseMove(object sender, MouseEventArgs e)
        {
            InvalidateArrange();

        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {

            if (Children == null || Children.Count == 0)
                return arrangeSize;


            int i = 0;
            // Every child must be a ListBoxItem, because the foreach casts each one. The break
            // means at most one item is selected per pass.
            foreach (ListBoxItem item in Children)
            {
                if (item.MaxHeight > SelectionSwitchSize && !item.IsSelected)
                {
                    item.IsSelected = true;
                    z++;
                    break;
                }
                i++;
            }
            return base.ArrangeOverride(arrangeSize);
        }

        public void MySetZIndex(int element, int zindex)
        {
            if (Children == null || Children.Count == 0)
                return;

            z = zindex;
            SetZIndex(Children[element],z);
        }
    }

}
