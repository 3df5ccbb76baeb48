/*
 * A page that replaces a live background with a snapshot of it. OnApplyTemplate hooks the Loaded
 * event of the PART_gridSourceBackLayer grid. Once that grid has loaded and the
 * PART_gridDestinationBackLayer grid exists, the source is rendered to a bitmap, and the
 * destination is sized to match and painted with it. The source is then collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ObreVel.Controls;
using SlingSDK.Core;
using ObreVel.Managers;
using ObreVel.Utilities;
using SlingSDK.Requests;

namespace ObreVel.Pages
{
    public class PageBackground : PageBase
    {        
        private string sourceBackLayer = "PART_gridSourceBackLayer";
        private string destinationBackLayer = "PART_gridDestinationBackLayer";
        
        public PageBackground()
        {
        }

        private void ShootBackgroundGrid(System.Windows.Controls.Grid source, System.Windows.Controls.Grid destination)
        {
            ImageBrush image_brush=null;
 
            // Actual sizes are truncated, so 1024.6 becomes 1024. RenderTargetBitmap rejects a
            // zero size, so the source must already be laid out, hence the Loaded trigger.
            int width = (int)source.ActualWidth;
            int height = (int)source.ActualHeight;
            //Create a RenderTargetBitmap for shooting the control
            System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 0, 0, System.Windows.Media.PixelFormats.Pbgra32);

            //Utility for rendering controls to RenderTargetBitmaps
            source.Measure(new System.Windows.Size(width, height));
            source.Arrange(new System.Windows.Rect(0,0,width, height));
            bmp.Render(source);
            bmp.Freeze();

            image_brush = new ImageBrush(bmp);
 
            destination.Width = width;
            destination.Height = height;
 
            // Collapsing comes after the frozen snapshot is taken, so the picture keeps the
            // source's content.
            source.Visibility = Visibility.Collapsed;
            destination.Background = image_brush;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Grid sourceGrid = this.GetTemplateChild(sourceBackLayer) as System.Windows.Controls.Grid;
            if (sourceGrid != null)
            {
                sourceGrid.Loaded += new RoutedEventHandler(sourceGrid_Loaded);
            }

        }
        public void sourceGrid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid sourceGrid = sender as System.Windows.Controls.Grid;
            Grid destinationGrid = this.GetTemplateChild(destinationBackLayer) as System.Windows.Controls.Grid;
            // Without a destination grid the handler stays attached, and the snapshot is retried
            // on the next Loaded.
            if (destinationGrid != null)
            {
                // Captured once: a later Loaded finds the source collapsed, with no size to shoot.
                sourceGrid.Loaded -= new RoutedEventHandler(sourceGrid_Loaded);
                ShootBackgroundGrid(sourceGrid, destinationGrid);
            }
        }
    }
}
