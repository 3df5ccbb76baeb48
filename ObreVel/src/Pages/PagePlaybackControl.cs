/*
 * A templated playback panel that reads and writes named parts of its control template and turns
 * their clicks and toggles into bubbling routed events. The label, progress bar and check box
 * properties look up their part by name on every access. Before the template is applied, their
 * getters return defaults and their setters drop the value. Sound volume is the one piece of state
 * kept on the control itself: the SoundVolume dependency property and the template slider mirror
 * each other, and each slider change raises SoundVolumeChanged with the value truncated to an int.
 * OnApplyTemplate wires each part it finds to private handlers, which forward to the protected
 * On... raisers; parts the template lacks are skipped.
 */
using System.Linq;
using System.Windows ;
using System.Windows.Controls ;

namespace ObreVel.Pages
{
    public class PagePlaybackControl : PageBase
    {
        // ------------------------------------------------------------------------------------
        #region ready

        public string labelBitrate
        {
            // Returns an empty string only when the part is absent. If the label exists but has no
            // content yet, the cast yields null, and a non-string Content makes the cast throw.
            get
            {
                string valueResult = "";
                Label lb = GetTemplateChild("PART_labelBitrate") as Label;
                if (lb != null) { valueResult = (string)lb.Content; }
                return valueResult;
            }
            // The value is not stored anywhere else, so a bitrate set before OnApplyTemplate is
            // dropped and does not appear once the template exists.
            set
            {
                Label lb = GetTemplateChild("PART_labelBitrate") as Label;
                if (lb != null) { lb.Content = value; }
            }
        }

        /// <summary>
        /// Same lookup-per-access pattern as labelBitrate, bound to PART_labelFPS, with the same
        /// null and empty-string cases.
        /// </summary>
        public string labelFPS
        {
            get
            {
                string valueResult = "";
                Label lb = GetTemplateChild("PART_labelFPS") as Label;
                if (lb != null) { valueResult = (string)lb.Content; }
                return valueResult;
            }
            set
            {
                Label lb = GetTemplateChild("PART_labelFPS") as Label;
                if (lb != null) { lb.Content = value; }
            }
        }

        /// <summary>
        /// Write-only. The bar's range is reset to 0..100 on every write, so the value acts as a
        /// percentage, and ProgressBar coerces anything outside it: 130 shows a full bar and -5 an
        /// empty one.
        /// </summary>
        public double bufferFullness
        {
            set
            {
            	ProgressBar pb = GetTemplateChild("PART_progressBarBuffering") as ProgressBar;
                if (pb != null)
                {
                    pb.Maximum = 100; pb.Minimum = 0; pb.Value = value;
                }
            }
        }

        /// <summary>
        /// Same lookup-per-access pattern, bound to PART_labelStatus; writes before the template
        /// exists are lost.
        /// </summary>
        public string labelStatus
        {
            get
            {
                string valueResult = "";
                Label lb = GetTemplateChild("PART_labelStatus") as Label;
                if (lb != null) { valueResult = (string)lb.Content; }
                return valueResult;
            }
            set
            {
                Label lb = GetTemplateChild("PART_labelStatus") as Label;
                if (lb != null) { lb.Content = value; }
            }
        }

        /// <summary>
        /// Reads and sets whether the remote-control check box accepts input, not whether it is
        /// ticked, which IsRemoteChecked covers. It reads false when the part is absent.
        /// </summary>
        public bool IsRemoteEnabled
        {
            get
            {
                bool valueResult = false;
                CheckBox cb = GetTemplateChild("PART_checkBoxRemoteControl") as CheckBox;
                if (cb != null) { valueResult = cb.IsEnabled ; }
                return valueResult;
            }
            set
            {
                CheckBox cb = GetTemplateChild("PART_checkBoxRemoteControl") as CheckBox;
                if (cb != null) { cb.IsEnabled = value; }
            }
        }

        public bool IsRemoteChecked
        {
            get
            {
                bool valueResult = false;
                CheckBox cb = GetTemplateChild("PART_checkBoxRemoteControl") as CheckBox;
                // IsChecked is a nullable bool, so this cast requires the box to be ticked or
                // unticked; the indeterminate (null) state makes it throw.
                if (cb != null) { valueResult = (bool)cb.IsChecked; }
                return valueResult;
            }
            set
            {
                CheckBox cb = GetTemplateChild("PART_checkBoxRemoteControl") as CheckBox;
                // Changing the tick from code fires the box's Checked or Unchecked handler wired
                // in OnApplyTemplate, so RemoteControlVisibleChanged is raised just as for a user
                // click. Assigning the state it already has raises nothing.
                if (cb != null) { cb.IsChecked = value; }
            }
        }


        #endregion
        // ------------------------------------------------------------------------------------
        #region SoundVolume

        // DependancyProperty
        public static readonly DependencyProperty SoundVolumeProperty = DependencyProperty.Register
            ("SoundVolume",
            typeof(double),
            typeof(PagePlaybackControl),
            new PropertyMetadata(0.0, new PropertyChangedCallback(SoundVolumeChangedCallback))
            );


        //Property wrapper sound volume
        public double SoundVolume
        {
            // Reads the registered default of 0.0 until the property is set, or until
            // OnApplyTemplate seeds it from the slider's starting value.
            get { return (double)GetValue(SoundVolumeProperty); }
            set { SetValue(SoundVolumeProperty, value); }
        }

        // Sound volume changed
        private static void SoundVolumeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Pushes each new SoundVolume into the slider, which coerces it into its own
            // Minimum..Maximum. When the slider value actually changes, sliderSound_ValueChanged
            // runs, so setting the volume from code also raises SoundVolumeChanged. Without a
            // template the slider is null and only the property holds the value.
            Slider sl = ((PagePlaybackControl)d).GetTemplateChild("PART_sliderSound") as Slider;
            if (sl != null) { sl.Value = (double)e.NewValue; }
        }

        #endregion
        // ------------------------------------------------------------------------------------
        #region RoutedEvent
        // event on user changes sound volume
        public static readonly RoutedEvent SoundVolumeChangedEvent = EventManager.RegisterRoutedEvent
            (
            "SoundVolumeChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        /// <summary>
        /// Bubble routing means any ancestor element can attach a handler for this event without
        /// holding a reference to this control. The same holds for every event registered below.
        /// </summary>
        public event RoutedEventHandler SoundVolumeChanged
        {
            add{ AddHandler(SoundVolumeChangedEvent, value) ; }
            remove{RemoveHandler(SoundVolumeChangedEvent, value);}
        }

        /// <summary>
        /// The new value travels in args.OriginalSource as a boxed int; raising the event resets
        /// args.Source to this control. Handlers must unbox it from OriginalSource.
        /// </summary>
        protected virtual void OnSoundVolumeChanged(int volume)
        {
            // RoutedEvent is assigned before Source because the Source setter requires it. This
            // first Source assignment also fills OriginalSource, which still holds the int after
            // routing replaces Source.
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = SoundVolumeChangedEvent;
            args.Source = volume;
            RaiseEvent(args);
        }
        #endregion
        // ------------------------------------------------------------------------------------
        #region RoutedEvent RemoteControlVisibleChanged
        // remoteControl Visible Changed 
        public static readonly RoutedEvent RemoteControlVisibleChangedEvent = EventManager.RegisterRoutedEvent
            (
            "RemoteControlVisibleChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler RemoteControlVisibleChanged
        {
            add { AddHandler(RemoteControlVisibleChangedEvent, value); }
            remove { RemoveHandler(RemoteControlVisibleChangedEvent, value); }
        }

        /// <summary>
        /// args.OriginalSource carries the new checked state as a boxed bool.
        /// </summary>
        protected virtual void OnRemoteControlVisibleChanged(bool isVisible)
        {
            // Raised from the remote-control check box's Checked and Unchecked handlers, and so
            // also when IsRemoteChecked is set to a different value.
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = RemoteControlVisibleChangedEvent;
            args.Source = isVisible;
            RaiseEvent(args);
        }
        #endregion

        #region RoutedEvent VideoPlayChanged + If Stop event
        // video play stop changed
        public static readonly RoutedEvent VideoPlayChangedEvent = EventManager.RegisterRoutedEvent
            (
            "VideoPlayChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler VideoPlayChanged
        {
            add { AddHandler(VideoPlayChangedEvent, value); }
            remove { RemoveHandler(VideoPlayChangedEvent, value); }
        }

        /// <summary>
        /// args.OriginalSource carries true for play and false for stop.
        /// </summary>
        protected virtual void OnVideoPlayChanged(bool isPlay)
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = VideoPlayChangedEvent;
            args.Source = isPlay;
            RaiseEvent(args);
        }
        #endregion

        #region RoutedEvent SoundMuteChanged
        // sound mute changed
        public static readonly RoutedEvent SoundMuteChangedEvent = EventManager.RegisterRoutedEvent
            (
            "SoundMuteChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler SoundMuteChanged
        {
            add { AddHandler(SoundMuteChangedEvent, value); }
            remove { RemoveHandler(SoundMuteChangedEvent, value); }
        }

        /// <summary>
        /// args.OriginalSource carries true when muted.
        /// </summary>
        protected virtual void OnSoundMuteChanged(bool isMute)
        {
            // Raised before the volume parts are disabled or re-enabled, so handlers still see
            // those parts in their previous enabled state.
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = SoundMuteChangedEvent;
            args.Source = isMute;
            RaiseEvent(args);
        }
        #endregion

        #region RoutedEvent AddFavorite
        // event on User selects add from menu
        public static readonly RoutedEvent AddFavoriteEvent = EventManager.RegisterRoutedEvent
            (
            "AddFavorite",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler AddFavorite
        {
            add { AddHandler(AddFavoriteEvent, value); }
            remove { RemoveHandler(AddFavoriteEvent, value); }
        }

        /// <summary>
        /// Carries no payload beyond the event identity; there is no Source assignment here.
        /// </summary>
        protected virtual void OnAddFavorite()
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = AddFavoriteEvent;
            RaiseEvent(args);
        }
        #endregion

        #region RoutedEvent EncodingOptionsEvent
        // event on User selects encodingOptions from menu
        public static readonly RoutedEvent EncodingOptionsEvent = EventManager.RegisterRoutedEvent
            (
            "EncodingOptions",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler EncodingOptions
        {
            add { AddHandler(EncodingOptionsEvent, value); }
            remove { RemoveHandler(EncodingOptionsEvent, value); }
        }

        /// <summary>
        /// Raised from clicks on PART_buttonEncodingOptions, with no payload.
        /// </summary>
        protected virtual void OnEncodingOptions()
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = EncodingOptionsEvent;
            RaiseEvent(args);
        }
        #endregion
        // ------------------------------------------------------------------------------------
        #region RoutedEvent SligboxDirectoryEvent
        // event on user presses back button
        public static readonly RoutedEvent SligboxDirectoryEvent = EventManager.RegisterRoutedEvent
            (
            "SligboxDirectory",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler SligboxDirectory
        {
            add { AddHandler(SligboxDirectoryEvent, value); }
            remove { RemoveHandler(SligboxDirectoryEvent, value); }
        }

        /// <summary>
        /// Raised from clicks on PART_buttonBack; the event is named SligboxDirectory, not after
        /// the button.
        /// </summary>
        protected virtual void OnSligboxDirectory()
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = SligboxDirectoryEvent;
            RaiseEvent(args);
        }
        #endregion

        #region RoutedEvent Command
        /// <summary>
        /// Bubbling event whose int payload travels in OriginalSource, as with SoundVolumeChanged;
        /// its meaning is left to the handlers.
        /// </summary>
        public static readonly RoutedEvent CommandEvent = EventManager.RegisterRoutedEvent
            (
            "Command",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(PagePlaybackControl)
            );

        public event RoutedEventHandler Command
        {
            add { AddHandler(CommandEvent, value); }
            remove { RemoveHandler(CommandEvent, value); }
        }

        /// <summary>
        /// args.OriginalSource carries the command number as a boxed int.
        /// </summary>
        protected virtual void OnCommand(int command)
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = CommandEvent;
            args.Source = command;
            RaiseEvent(args);
        }
        #endregion
        // ------------------------------------------------------------------------------------
        static PagePlaybackControl()
        {
            // Makes WPF resolve the default style keyed by this exact type rather than by
            // PageBase, so the style written for this control, with its PART_ elements, is the one
            // applied.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata
            (
            typeof(PagePlaybackControl),
            new FrameworkPropertyMetadata(typeof(PagePlaybackControl))
            );
        }

        /// <summary>
        /// Each part is looked up once here and wired only if present. The events therefore start
        /// flowing only after the template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button buttonSoundUp = GetTemplateChild("PART_buttonSoundUp") as Button;
            if (buttonSoundUp != null) { buttonSoundUp.Click += new RoutedEventHandler(buttonSoundUp_Click); }

            Button buttonSoundDown = GetTemplateChild("PART_buttonSoundDown") as Button;
            if (buttonSoundDown != null) { buttonSoundDown.Click += new RoutedEventHandler(buttonSoundDown_Click); }

            // The ValueChanged handler is attached before the seeding. If an explicit SoundVolume
            // differs from the slider's value, copying it into the slider raises
            // SoundVolumeChanged during template application. In the default branch, the slider's
            // own value is written back into it and nothing is raised.
            Slider sliderSound = GetTemplateChild("PART_sliderSound") as Slider;
            // A volume set, styled or bound on the page goes into the slider; only an unset one is
            // seeded from the slider's starting value.
            if (sliderSound != null) { sliderSound.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderSound_ValueChanged); if (DependencyPropertyHelper.GetValueSource(this, SoundVolumeProperty).BaseValueSource == BaseValueSource.Default) { SoundVolume = sliderSound.Value ; } else { sliderSound.Value = SoundVolume; } } 

            CheckBox checkBoxMute = GetTemplateChild("PART_checkBoxMute") as CheckBox;
            if (checkBoxMute != null) { checkBoxMute.Checked += new RoutedEventHandler(checkBoxMute_Checked); checkBoxMute.Unchecked += new RoutedEventHandler(checkBoxMute_Unchecked); }
            

            CheckBox checkBoxPlay = GetTemplateChild("PART_checkBoxPlay") as CheckBox;
            if (checkBoxPlay != null) { checkBoxPlay.Checked += new RoutedEventHandler(checkBoxPlay_Checked); checkBoxPlay.Unchecked += new RoutedEventHandler(checkBoxPlay_Unchecked); }
            
            Button buttonPlay = GetTemplateChild("PART_buttonPlay") as Button;
            // The play button reuses the check box's Checked handler. A template can therefore use
            // a toggle or separate buttons and still raise the same VideoPlayChanged(true), though
            // the button raises it on every click, even repeated ones.
            if (buttonPlay != null) { buttonPlay.Click += new RoutedEventHandler(checkBoxPlay_Checked); }

            Button buttonStop = GetTemplateChild("PART_buttonStop") as Button;
            // The stop button likewise reuses the Unchecked handler and raises
            // VideoPlayChanged(false) on every click, whatever the current state.
            if (buttonStop != null) { buttonStop.Click += new RoutedEventHandler(checkBoxPlay_Unchecked); }
            

            CheckBox checkBoxRemoteControl = GetTemplateChild("PART_checkBoxRemoteControl") as CheckBox;
            if (checkBoxRemoteControl != null) { checkBoxRemoteControl.Checked += new RoutedEventHandler(checkBoxRemoteControl_Checked); checkBoxRemoteControl.Unchecked += new RoutedEventHandler(checkBoxRemoteControl_Unchecked); }

            Button buttonEncodingOptions = GetTemplateChild("PART_buttonEncodingOptions") as Button;
            if (buttonEncodingOptions != null) { buttonEncodingOptions.Click += new RoutedEventHandler(buttonEncodingOptions_Click); }

            // The part is looked up as PART_buttonBack but stored under the SligboxDirectory name
            // that its click raises.
            Button buttonSligboxDirectory = GetTemplateChild("PART_buttonBack") as Button;
            if (buttonSligboxDirectory != null) { buttonSligboxDirectory.Click += new RoutedEventHandler(buttonSligboxDirectory_Click) ; }
        }

        private void buttonSligboxDirectory_Click(object sender, RoutedEventArgs e)
        {
            OnSligboxDirectory();
        }

        private void buttonEncodingOptions_Click(object sender, RoutedEventArgs e)
        {
            OnEncodingOptions();
        }

        private void checkBoxRemoteControl_Unchecked(object sender, RoutedEventArgs e)
        {
            OnRemoteControlVisibleChanged(false);
        }

        private void checkBoxRemoteControl_Checked(object sender, RoutedEventArgs e)
        {
            OnRemoteControlVisibleChanged(true);
            
        }

        private void checkBoxPlay_Unchecked(object sender, RoutedEventArgs e)
        {
            OnVideoPlayChanged(false);
        }

        private void checkBoxPlay_Checked(object sender, RoutedEventArgs e)
        {
            OnVideoPlayChanged(true);
        }

        private void checkBoxMute_Unchecked(object sender, RoutedEventArgs e)
        {
            // Re-enables the three parts that checkBoxMute_Checked disabled. The slider value was
            // left alone while muted, so the volume resumes at the same position.
            OnSoundMuteChanged(false);
            // Activate elements
            Button buttonSoundUp = GetTemplateChild("PART_buttonSoundUp") as Button;
            if (buttonSoundUp != null) { buttonSoundUp.IsEnabled = true; }
            Button buttonSoundDown = GetTemplateChild("PART_buttonSoundDown") as Button;
            if (buttonSoundDown != null) { buttonSoundDown.IsEnabled = true;  }
            Slider sliderSound = GetTemplateChild("PART_sliderSound") as Slider;
            if (sliderSound != null) { sliderSound.IsEnabled = true; }
        }

        private void checkBoxMute_Checked(object sender, RoutedEventArgs e)
        {
            // Disabling the slider and buttons blocks volume changes from the user while muted.
            // SoundVolume can still be set from code, and its callback still moves the disabled
            // slider and raises SoundVolumeChanged.
            OnSoundMuteChanged(true);




            // Deactive elements
            Button buttonSoundUp = GetTemplateChild("PART_buttonSoundUp") as Button;
            if (buttonSoundUp != null) { buttonSoundUp.IsEnabled = false; }
            Button buttonSoundDown = GetTemplateChild("PART_buttonSoundDown") as Button;
            if (buttonSoundDown != null) { buttonSoundDown.IsEnabled = false; }
            Slider sliderSound = GetTemplateChild("PART_sliderSound") as Slider;
            if (sliderSound != null) { sliderSound.IsEnabled = false; }
        }

        private void sliderSound_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // SoundVolume follows the slider without losing a binding set on it.
            SetCurrentValue(SoundVolumeProperty, e.NewValue);
            // The payload is truncated toward zero: 37.8 becomes 37 and -0.5 becomes 0.
            // SoundVolume itself keeps the fractional value.
            OnSoundVolumeChanged((int)e.NewValue);
        }

        private void buttonSoundDown_Click(object sender, RoutedEventArgs e)
        {
            Slider sliderSound = GetTemplateChild("PART_sliderSound") as Slider;
            // Steps by 10 in slider units, and the slider coerces the result into its range. At
            // Minimum, the click changes nothing and raises no event. Otherwise the resulting
            // ValueChanged updates SoundVolume and raises SoundVolumeChanged.
            if (sliderSound != null) { sliderSound.Value -= 10; }
        }

        private void buttonSoundUp_Click(object sender, RoutedEventArgs e)
        {
            Slider sliderSound = GetTemplateChild("PART_sliderSound") as Slider;
            // Works like buttonSoundDown_Click in the other direction: with Maximum 100, a value
            // of 95 becomes 100, and a further click leaves 100 unchanged without raising
            // anything.
            if (sliderSound != null) { sliderSound.Value += 10; }
        }

        /// <summary>
        /// Empty in this class. It does not tick or untick PART_checkBoxPlay, so a call has no
        /// visible effect here.
        /// </summary>
        public virtual void SetPlayStatus(bool isPlay)
        {
        }
    }
}
