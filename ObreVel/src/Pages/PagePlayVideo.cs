/*
 * A WPF control that shows frames from a video player in an Image and can capture and save the
 * current frame. The static constructor registers the dependency properties and installs a default
 * template holding one Image named PART_VideoImage. Changing Ixdarel stops the previous box and
 * starts the new one through the shared PlayersManager. Changing the sound channel, mute or volume
 * properties raises PlayerPropertyChanged instead. Frames reach the screen through VideoFrame, and
 * MakeScreenShot must run before SaveScreenShotToPNG, which writes only the copy taken then.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ObreVel.Core;
using ObreVel.Managers;
using ObreVel.Utilities;
using System.IO;
using System.ComponentModel;
using SlingSDK.Core;
using ObreVel.Controls;

namespace ObreVel.Pages
{
    public class PagePlayVideo : PageBase
    {
        #region Static fields
        
        /// <summary>
        /// NotApplySettings, QualityProfile and IsPlay are registered without change callbacks, so
        /// setting them only stores the value; IsPlay is read by VideoFrame to decide whether
        /// frames are drawn.
        /// </summary>
        public static DependencyProperty NotApplySettingsProperty;
        public static DependencyProperty QualityProfileProperty;
        public static DependencyProperty IxdarelProperty;
        /// <summary>
        /// Both channel flags default to true and, like Mute and SoundVolume, send every change
        /// through PlayerPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty SoundChannelLeftProperty;
        public static readonly DependencyProperty SoundChannelRightProperty;
        public static DependencyProperty IsPlayProperty;
        public static DependencyProperty MuteProperty;
        public static DependencyProperty SoundVolumeProperty;
        /// <summary>
        /// One manager shared by every instance of the page; IxdarelPropertyChangedCallback uses it
        /// to start and stop boxes, passing the page so the manager knows which page the box
        /// belongs to.
        /// </summary>
        public static PlayersManager PlayersManager;


        #endregion

        #region Private fields

        private SlingSDK.Core.Player _player;
        /// <summary>
        /// Copy of the frame taken by MakeScreenShot; null until then, or when no frame was showing
        /// at the time.
        /// </summary>
        private BitmapSource _screenShot;
        private bool _makeScreenShot;
        /// <summary>
        /// Image that receives frames, set in OnApplyTemplate; while it is null, VideoFrame,
        /// MakeScreenShot and ClearVideoImage do nothing.
        /// </summary>
        private Image _videoImage;

        #endregion
        
        #region Static constructor
        
        static PagePlayVideo()
        {
            NotApplySettingsProperty = DependencyProperty.Register("NotApplySettings", typeof(bool), typeof(PagePlayVideo));
            QualityProfileProperty = DependencyProperty.Register("QualityProfile", typeof(string), typeof(PagePlayVideo));
            // Ixdarel has no default value, so the callback first fires on the first assignment,
            // with OldValue null.
            IxdarelProperty = DependencyProperty.Register("Ixdarel", typeof(IxdarelXAML), typeof(PagePlayVideo), new FrameworkPropertyMetadata(new PropertyChangedCallback(IxdarelPropertyChangedCallback)));
            SoundChannelLeftProperty = DependencyProperty.Register("SoundChannelLeft", typeof (bool), typeof (PagePlayVideo), new PropertyMetadata(true, PlayerPropertyChangedCallback));
            SoundChannelRightProperty = DependencyProperty.Register("SoundChannelRight", typeof(bool), typeof(PagePlayVideo), new PropertyMetadata(true, PlayerPropertyChangedCallback));
            IsPlayProperty = DependencyProperty.Register("IsPlay", typeof(bool), typeof(PagePlayVideo));
            // Mute and SoundVolume get no explicit default, so they start at false and 0.
            MuteProperty = DependencyProperty.Register("Mute", typeof(bool), typeof(PagePlayVideo), new FrameworkPropertyMetadata(PlayerPropertyChangedCallback));
            SoundVolumeProperty = DependencyProperty.Register("SoundVolume", typeof (int), typeof (PagePlayVideo), new FrameworkPropertyMetadata(PlayerPropertyChangedCallback));
            PlayersManager = new PlayersManager();
            


            // The default style key lets theme styles keyed by this type apply, and the template
            // override gives each instance the PART_VideoImage template unless a style or the
            // caller sets another one.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PagePlayVideo), new FrameworkPropertyMetadata(typeof(PagePlayVideo)));
            ControlTemplate defaultControlTemplate = CreateDefaultControlTemplate();
            Control.TemplateProperty.OverrideMetadata(typeof(PagePlayVideo), new FrameworkPropertyMetadata(defaultControlTemplate));
        }

        #endregion


        #region DependencyProperties
        
        public bool NotApplySettings
        {
            get { return (bool)GetValue(NotApplySettingsProperty); }
            set { SetValue(NotApplySettingsProperty, value); }
        }

        public string QualityProfile
        {
            get { return (string)GetValue(QualityProfileProperty); }
            set { SetValue(QualityProfileProperty, value); }
        }

        public IxdarelXAML Ixdarel
        {
            get { return (IxdarelXAML)GetValue(IxdarelProperty); }
            set { SetValue(IxdarelProperty, value); }
        }

        public bool SoundChannelLeft
        {
            get { return (bool)GetValue(SoundChannelLeftProperty); }
            set { SetValue(SoundChannelLeftProperty, value); }
        }

        public bool SoundChannelRight
        {
            get { return (bool)GetValue(SoundChannelRightProperty); }
            set { SetValue(SoundChannelRightProperty, value); }
        }

        public bool IsPlay
        {
            get { return (bool)GetValue(IsPlayProperty); }
            set { SetValue(IsPlayProperty, value); }
        }

        public bool Mute
        {
            get { return (bool)GetValue(MuteProperty); }
            set { SetValue(MuteProperty, value); }
        }

        public int SoundVolume
        {
            get { return (int)GetValue(SoundVolumeProperty); }
            set { SetValue(SoundVolumeProperty, value); }
        }
        #endregion



        public PagePlayVideo()
        {
        }

        #region Public fields
        /// <summary>
        /// Plain CLR property backed by _player; unlike the dependency properties, setting it
        /// raises no change notification.
        /// </summary>
        public SlingSDK.Core.Player Player 
        {
            get
            {
                return _player;
            }
            set
            {
                _player = value;
            }
        }
        #endregion
        
        #region Public events
        
        /// <summary>
        /// Raised for SoundChannelLeft, SoundChannelRight, Mute and SoundVolume changes, carrying
        /// the dependency property name, for example "SoundVolume".
        /// </summary>
        public event PropertyChangedEventHandler PlayerPropertyChanged;

        #endregion
        
        #region Public methods
        
        /// <summary>
        /// Turns dependency-property change arguments into PropertyChangedEventArgs carrying only
        /// the name; the old and new values are not passed on, so handlers must read the property
        /// again. With no subscribers, nothing happens.
        /// </summary>
        public void OnPlayerPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (PlayerPropertyChanged != null)
            {
                PropertyChangedEventArgs ev = new PropertyChangedEventArgs(e.Property.Name);
                PlayerPropertyChanged(this, ev);
            }
        }

        /// <summary>
        /// Adds a video image to a custom template that lacks PART_VideoImage. The applied template
        /// is sealed and already built, so the image goes into the built root panel and is kept
        /// as it is; _videoImage stays null if the root is not a panel.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // add PART_VideoImage when the template lacks it
            if (GetTemplateChild("PART_VideoImage") == null)
            {
                Panel root = (VisualChildrenCount > 0) ? GetVisualChild(0) as Panel : null;
                if (root != null)
                {
                    _videoImage = new Image();
                    root.Children.Add(_videoImage);
                    return;
                }
            }
            // With the default template the part is the root Image itself; a part of another type,
            // or a template with no part and no panel root, leaves _videoImage null.
            _videoImage = GetTemplateChild("PART_VideoImage") as Image;
        }

        /// <summary>
        /// Frames are dropped while the page is hidden, not playing, or has no image. The
        /// ScaleTransform mirrors the frame about its horizontal centre line: at an ActualHeight of
        /// 480 the centre is 240, so y 0 maps to 480. It is rebuilt on each frame so the centre
        /// follows the current height.
        /// </summary>
        public void VideoFrame(BitmapSource bs)
        {
            if (_videoImage != null)
            {
                if (IsVisible)
                {
                    if (IsPlay)
                    {
                        _videoImage.Source = bs;
                        _videoImage.RenderTransform = new ScaleTransform(1, -1, 0, 
                        _videoImage.ActualHeight / 2);
                    }
                }
            }
        }



        /// <summary>
        /// The old shot is cleared first, so if no frame is showing, a later SaveScreenShotToPNG
        /// writes nothing. Clone makes a copy that later frames do not replace.
        /// </summary>
        public void MakeScreenShot()
        {
            _screenShot = null;
            if (_videoImage != null)
            {
                if (_videoImage.Source != null)
                {
                    _screenShot = _videoImage.Source.Clone() as BitmapSource;
                }
            }
        }

        /// <summary>
        /// Renders the stored frame through a throwaway Grid with the same vertical flip used on
        /// screen, so the PNG matches what was shown. Nothing is written when no shot exists.
        /// </summary>
        public void SaveScreenShotToPNG(string fileName)
        {
            if (_screenShot != null)
            {
                Grid grid = new Grid();
                // The pixel size comes from Width and Height truncated to int, together with the
                // frame's own DPI values, so the render target keeps the frame's dimensions.
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)_screenShot.Width, (int)_screenShot.Height, _screenShot.DpiX, _screenShot.DpiY, PixelFormats.Pbgra32);
                Image shotImage = new Image();
                shotImage.Source = _screenShot;
                shotImage.RenderTransform = new ScaleTransform(1, -1, 0,
                   _screenShot.Height / 2);
                grid.Children.Add(shotImage);
                // Measure and Arrange are needed because the grid is never part of a window;
                // without layout the Image has no size and Render draws nothing.
                grid.Measure(new System.Windows.Size(_screenShot.Width, _screenShot.Height));
                grid.Arrange(new Rect(0, 0, _screenShot.Width, _screenShot.Height));
                rtb.Render(grid);

                // FileMode.Create overwrites an existing file; the stream is closed even if encoding
                // throws.
                System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
                try
                {
                    PngBitmapEncoder enc = new PngBitmapEncoder();
                    enc.Interlace = PngInterlaceOption.Off;
                    enc.Frames.Add(BitmapFrame.Create(rtb));
                    enc.Save(stream);
                }
                finally
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Removes the displayed frame; an existing screenshot is kept because it is a separate
        /// copy.
        /// </summary>
        public void ClearVideoImage()
        {
            if (_videoImage != null)
            {
               _videoImage.Source = null;
            }  
        }
        #endregion


        #region Static private methods
        
        /// <summary>
        /// Shared by the channel, mute and volume properties; it only forwards the change to the
        /// instance that changed.
        /// </summary>
        private static void PlayerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PagePlayVideo).OnPlayerPropertyChanged(e);
        }

        /// <summary>
        /// The whole visual tree is one Image named PART_VideoImage. The template is sealed because
        /// a single instance is shared as the default for every page.
        /// </summary>
        private static ControlTemplate CreateDefaultControlTemplate()
        {
            ControlTemplate ct = null;
            FrameworkElementFactory fefImage = new FrameworkElementFactory(typeof(Image), "PART_VideoImage");
            ct = new ControlTemplate(typeof(PagePlayVideo));
            ct.VisualTree = fefImage;
            ct.Seal();
            return ct;
        }

        /// <summary>
        /// The image is cleared first so the old box's last frame does not stay visible. The old
        /// value is marked as not streaming and its box is stopped for this page. A new box starts
        /// only when its inner Ixdarel is not null, so setting null or an empty wrapper just stops
        /// playback.
        /// </summary>
        private static void IxdarelPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PagePlayVideo).ClearVideoImage(); 
            if (e.OldValue != null)
            {
                (e.OldValue as IxdarelXAML).IsStreaming = false;
                PlayersManager.StopBox((e.OldValue as IxdarelXAML).Ixdarel, d as PagePlayVideo);
            }
            if (e.NewValue !=null)
            {
                if ((e.NewValue as IxdarelXAML).Ixdarel != null)
                {
                    PlayersManager.PlayBox((e.NewValue as IxdarelXAML).Ixdarel, d as PagePlayVideo);
                }
            }
        }

        #endregion
        private delegate void frameDelegate();
    }
}
