/*
 * Drives a video screen: it plays video from the Ixdarel selected in the application's
 * "IxdarelDirectory" resource, lets the user pick that Ixdarel's input, and changes channels from
 * an on-screen remote, from favourites or from a typed number. OnApplyTemplate finds the template
 * parts and hooks their events. Play and Stop attach and detach the Ixdarel, and loading or
 * switching inputs refills the inputs menu and rebuilds the remote through the dispatcher. Remote
 * keys pass through OnRemoteCommand, which feeds digit entry (bChannelInput, iChannelDigits,
 * szChannelDigits and a 2000 ms timer) or SetChannel, which keeps lastChannel for channel-last.
 * Play, encoding-options and directory presses bubble out as routed events.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

using SlingSDK.Core;
using SlingSDK.Requests;
using ObreVel.Pages;
using ObreVel.Core;
using ObreVel.Controls;
using ObreVel.Utilities;
using ObreVel.Favorites;

using SBILBridge;
using Input = SlingSDK.Core.Input;

namespace ObreVel.Screens
{
    /// <summary>
    /// The look comes from the style keyed by this type (see the static constructor). The code
    /// expects template parts named PART_PagePlayVideo, PART_PagePlaybackControl and
    /// PART_PageRemoteControl; when one is missing, the steps that use it are skipped or their
    /// exception is caught.
    /// </summary>
    public class ScreenVideo : PageBase
    {
#region Private Members

        /// <summary>
        /// Connector labels that GetInputString puts before the device category text. For example,
        /// an antenna input with a cable box gives "Coax:" plus its tabs, then "Cable Box".
        /// </summary>
        private const string MSG_INPUT_ANTENNA = "Coax:\t\t";
        private const string MSG_INPUT_COMPOSITE = "Composite:\t";
        private const string MSG_INPUT_SVIDEO = "S-Video:\t\t";
        private const string MSG_INPUT_COMPONENT = "Component:\t";

        /// <summary>
        /// Used by GetInputString in place of a connector label when the input's type is UNDEFINED.
        /// </summary>
        private const string MSG_INPUT_NOT_AVAILABLE = "not available";
        /// <summary>
        /// Device category texts appended by GetInputString. "not configured" goes with
        /// InputDeviceCategory.UNDEFINED, the same case in which ixdarelXaml_InputsLoaded disables
        /// that input's menu button.
        /// </summary>
        private const string MSG_INPUT_DEVICE_CATEGORY_UNCONFIGURED = "not configured";
        private const string MSG_INPUT_DEVICE_CATEGORY_OTHER = "OTHER";
        private const string MSG_INPUT_DEVICE_CATEGORY_SATELLITE = "Satellite";
        private const string MSG_INPUT_DEVICE_CATEGORY_VCR = "VCR";
        private const string MSG_INPUT_DEVICE_CATEGORY_PVR = "PVR";
        private const string MSG_INPUT_DEVICE_CATEGORY_DVDP = "DVD Player";
        private const string MSG_INPUT_DEVICE_CATEGORY_DVDR = "DVD Recorder";
        private const string MSG_INPUT_DEVICE_CATEGORY_CD = "CD Player";
        private const string MSG_INPUT_DEVICE_CATEGORY_CABLEBOX = "Cable Box";
        private const string MSG_INPUT_DEVICE_CATEGORY_BASICCABLE = "Basic Cable";
        private const string MSG_INPUT_DEVICE_CATEGORY_ANALOGANT = "Analog Antenna";
        private const string MSG_INPUT_DEVICE_CATEGORY_DIGITALANT = "Digital Antenna";

        /// <summary>
        /// Command strings that arrive from remote events and from command favourites. For digit
        /// keys HandleChannelInput takes the last character of the string as the digit, so
        /// "id.remote.pad.7" enters 7. These ids must therefore end in their digit.
        /// </summary>
        private const string ID_KEYPAD_0 = "id.remote.pad.0";
        private const string ID_KEYPAD_1 = "id.remote.pad.1";
        private const string ID_KEYPAD_2 = "id.remote.pad.2";
        private const string ID_KEYPAD_3 = "id.remote.pad.3";
        private const string ID_KEYPAD_4 = "id.remote.pad.4";
        private const string ID_KEYPAD_5 = "id.remote.pad.5";
        private const string ID_KEYPAD_6 = "id.remote.pad.6";
        private const string ID_KEYPAD_7 = "id.remote.pad.7";
        private const string ID_KEYPAD_8 = "id.remote.pad.8";
        private const string ID_KEYPAD_9 = "id.remote.pad.9";
        /// <summary>
        /// During a typed channel, clear acts as a backspace, exit cancels the entry and enter
        /// sends it at once.
        /// </summary>
        private const string ID_KEYPAD_CLEAR = "id.remote.clear";
        private const string ID_KEYPAD_EXIT = "id.remote.exit";
        private const string ID_KEYPAD_ENTER = "id.remote.pad.enter";

        /// <summary>
        /// ID_CTRL_CHANNEL_NUMBER is used only with an explicit number, from channel favourites.
        /// UP, DOWN and LAST are matched in OnRemoteCommand and HandleChannelInput, and SetChannel
        /// maps each id to a teChannelCtrl value.
        /// </summary>
        private const string ID_CTRL_CHANNEL_LAST = "id.remote.channel.last";
        private const string ID_CTRL_CHANNEL_NUMBER = "id.remote.channel.number";
        private const string ID_CTRL_CHANNEL_UP = "id.remote.channel.up";
        private const string ID_CTRL_CHANNEL_DOWN = "id.remote.channel.down";

        /// <summary>
        /// Length of a typed channel number. Reaching it sends the channel at once without waiting
        /// for the timer, so keys 1, 2, 3 switch to 123 on the third press.
        /// </summary>
        private const int CHANNEL_INPUT_NUM_DIGITS = 3;

        /// <summary>
        /// The channel that was current before the latest switch made by SetChannel. CHANNEL_LAST
        /// switches back to it and stores the channel it left, so repeated presses toggle between
        /// two channels. It is null until the first switch.
        /// </summary>
        private Channel lastChannel = null;
        /// <summary>
        /// True while a typed channel number is being collected. InputChannelDigit sets it on the
        /// first accepted key, and FinishChannelInput clears it.
        /// </summary>
        private bool bChannelInput = false;
        /// <summary>
        /// Count of characters in szChannelDigits. The two are always changed together.
        /// </summary>
        private int iChannelDigits = 0;
        /// <summary>
        /// Digits typed so far, with the most recent one last.
        /// </summary>
        private string szChannelDigits = string.Empty;
        /// <summary>
        /// Sends a partly typed channel after a pause. It is restarted on every accepted key, so
        /// with the 2000 ms interval the number goes out two seconds after the last key.
        /// </summary>
        private System.Timers.Timer finishInputTimer;

        /// <summary>
        /// Radio buttons found in the settings menu when the template is applied.
        /// ixdarelXaml_InputsLoaded removes these same instances from the inputs submenu and adds
        /// them back each time inputs load, so the Click handlers hooked once in OnApplyTemplate
        /// stay attached.
        /// </summary>
        private RadioButton _rbInputAntenna;
        private RadioButton _rbInputComposite;
        private RadioButton _rbInputSVideo;
        private RadioButton _rbInputComponent;
        /// <summary>
        /// Its CurrentIxdarel is the Ixdarel whose inputs and channels this screen reads and
        /// changes. Play sets it and Stop clears it.
        /// </summary>
        private TalneVioXAML _ixdarelDirectory;

        /// <summary>
        /// Passed as the first argument when favourites are reimported for an input. It starts
        /// empty.
        /// </summary>
        private string _selleVanInstallDir = "";
        
        #endregion Private Members

#region Events & Delegates

        /// <summary>
        /// Raised through OnCurrentInputSwitched, which passes on the sender and arguments it
        /// receives.
        /// </summary>
        public event InputCollection.CurrentInputSwitchedEventHandler CurrentInputSwitched;

        /// <summary>
        /// Raised by OnInputsLoaded at the end of ixdarelXaml_InputsLoaded, after the menu has been
        /// filled, with this screen as the argument.
        /// </summary>
        public event IxdarelXAML.IxdarelInputsLoadedEventHandler InputsLoaded;

		/// <summary>
		/// Uses the bubbling strategy, so handlers on any ancestor element receive it when
		/// OnScreenVideoPlayChanged raises it.
		/// </summary>
		public static readonly RoutedEvent ScreenVideoPlayEvent =
        EventManager.RegisterRoutedEvent("ScreenVideoPlayChanged", RoutingStrategy.Bubble, 
            typeof(RoutedEventHandler), typeof(ScreenVideo));

        /// <summary>
        /// The accessors store handlers in the element's routed handler table rather than in a
        /// delegate field, which is what lets RaiseEvent find them.
        /// </summary>
        public event RoutedEventHandler ScreenVideoPlayChanged
        {
            add { this.AddHandler(ScreenVideoPlayEvent, value); }
            remove { this.RemoveHandler(ScreenVideoPlayEvent, value); }
        }

        /// <summary>
        /// The arguments carry no data beyond the event identity; the source becomes this screen.
        /// </summary>
        protected virtual void OnScreenVideoPlayChanged()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = ScreenVideoPlayEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Same bubbling pattern as the play event, raised by OnScreenVideoStopChanged.
        /// </summary>
        public static readonly RoutedEvent ScreenVideoStopEvent =
        EventManager.RegisterRoutedEvent("ScreenVideoStopChanged", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ScreenVideo));

        public event RoutedEventHandler ScreenVideoStopChanged
        {
            add { this.AddHandler(ScreenVideoStopEvent, value); }
            remove { this.RemoveHandler(ScreenVideoStopEvent, value); }
        }

        protected virtual void OnScreenVideoStopChanged()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = ScreenVideoStopEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raised when the playback control reports an encoding-options press and this screen
        /// forwards it.
        /// </summary>
        public static readonly RoutedEvent ButtonEncodingOptionsPressedEvent =
        EventManager.RegisterRoutedEvent("BtnEncodingOptionsPressed", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ScreenVideo));

        public event RoutedEventHandler ButtonEncodingOptionsPressed
        {
            add { this.AddHandler(ButtonEncodingOptionsPressedEvent, value); }
            remove { this.RemoveHandler(ButtonEncodingOptionsPressedEvent, value); }
        }

        protected virtual void OnButtonEncodingOptionsPressed()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = ButtonEncodingOptionsPressedEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raised by PagePlaybackControl_SligboxDirectory after it detaches the Ixdarel from the
        /// video page.
        /// </summary>
        public static readonly RoutedEvent ButtonSligboxDirectoryPressedEvent =
            EventManager.RegisterRoutedEvent("ButtonSligboxDirectoryPressed", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(ScreenVideo));

        public event RoutedEventHandler ButtonSligboxDirectoryPressed
        {
            add { this.AddHandler(ButtonSligboxDirectoryPressedEvent, value); }
            remove { this.RemoveHandler(ButtonSligboxDirectoryPressedEvent, value); }
        }

        protected virtual void OnButtonSligboxDirectoryPressed()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs();
            newEventArgs.RoutedEvent = ButtonSligboxDirectoryPressedEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// A plain CLR event rather than a routed one, so it does not bubble and handlers must
        /// attach to this screen directly.
        /// </summary>
        public event RoutedEventHandler ButtonAddFavoritePressed;

        #endregion Events & Delegates

#region Construction

        /// <summary>
        /// Sets the default style key to this type, so the template comes from the style keyed by
        /// ScreenVideo. Every PART_ lookup depends on that template.
        /// </summary>
        static ScreenVideo()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScreenVideo), new FrameworkPropertyMetadata(typeof(ScreenVideo)));
        }

        /// <summary>
        /// Reads the directory resource, prepares the digit-entry state and its timer, and
        /// subscribes to streaming start and stop so the remote and favourites follow the stream.
        /// The cast throws if the resource holds another type.
        /// </summary>
        public ScreenVideo()
        {
            _ixdarelDirectory = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];

            bChannelInput = false;
            iChannelDigits = 0;
            szChannelDigits = string.Empty;
            finishInputTimer = new System.Timers.Timer();
            // Elapsed runs on a thread-pool thread, which is why finishInputTimer_Tick goes
            // through the dispatcher before touching UI state.
            finishInputTimer.Interval = 2000;
            finishInputTimer.Elapsed += new System.Timers.ElapsedEventHandler(finishInputTimer_Tick);

            // PlayersManager is reached through the PagePlayVideo type rather than an instance, so
            // these handlers can fire even before the template is applied.
            PagePlayVideo.PlayersManager.StreamingStarted += new SlingStream.StreamingStartedEventHandler(PlayersManager_StreamingStarted);
            PagePlayVideo.PlayersManager.StreamingStopped += new SlingStream.StreamingStoppedEventHandler(PlayersManager_StreamingStopped);
        }

#endregion Construction

#region Properties

        public string SelleVanInstallDir
        {
            get
            {
                return _selleVanInstallDir;
            }
            set
            {
                _selleVanInstallDir = value;
            }
        }

        /// <summary>
        /// A read returns UNDEFINED when there is no current Ixdarel or its current input cannot
        /// be read, instead of throwing.
        /// </summary>
        public InputType CurrentInputType
        {
            get
            {
                InputType inputType = InputType.UNDEFINED;

                if (_ixdarelDirectory.CurrentIxdarel != null)
                {
                    try
                    {
                        inputType = _ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Type;
                    }
                    catch
                    {
                    }
                }

                return inputType;
            }
            // Selecting a type makes the first input of that type current, using its position in
            // the collection as the favourites key. For an antenna it also reloads the channel
            // list, and it then reimports favourites for that input. With no current Ixdarel,
            // nothing happens.
            set
            {
                if (_ixdarelDirectory.CurrentIxdarel != null)
                {
                    // Zero-based position of the matching input in the collection. It is only
                    // incremented past inputs that do not match. For example, with inputs ANTENNA,
                    // COMPOSITE, SVIDEO, selecting SVIDEO imports favourites under "2".
                    int inputNumber = 0;
                    foreach (Input input in _ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs)
                    {
                        if (input.Type == value)
                        {
                            // SetCurrent is called only when needed. If the input is already
                            // current, the channel reload and favourites import still run, and
                            // PlayersManager_StreamingStarted relies on that.
                            if (!input.IsCurrent)
                            {
                                input.SetCurrent();
                            }

                            if (input.Type == InputType.ANTENNA)
                            {
                                // Removing before adding keeps a single subscription from this
                                // screen, so selecting the antenna again does not stack another
                                // Channels_ChannelsLoaded call.
                                input.Channels.ChannelsLoaded -= Channels_ChannelsLoaded;
                                input.Channels.ChannelsLoaded += Channels_ChannelsLoaded;
                                input.Channels.Load();
                            }
                            
                            // notify the FavoritesBar to reload new Inputs's favorites
                            FavoritesBar favBar = (FavoritesBar)Application.Current.Resources["FavoritesDirectory"];

                            // The Ixdarel's FinderId with hyphens stripped, together with the
                            // input position, picks the favourites set. A missing FavoritesBar
                            // resource skips the import.
                            if (favBar != null)
                                favBar.ImportFavorites(this.SelleVanInstallDir,
                                    _ixdarelDirectory.CurrentIxdarel.Ixdarel.FinderId.ToString().Replace("-", ""),
                                    inputNumber.ToString());
                            // Only the first input of the chosen type is used; any later input of
                            // the same type is never selected here.
                            break;
                        }
                        inputNumber++;
                    }
                }
            }
        }
        #endregion Properties

#region Overrides

        public override void OnApplyTemplate()
        {
            // Each part found gets its handlers hooked here, and a part that is absent is skipped.
            base.OnApplyTemplate();

            // get the page elements
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            PagePlaybackControl pagePlaybackControl = GetTemplateChild("PART_PagePlaybackControl") as PagePlaybackControl;
            if (pagePlaybackControl != null)
            {
                pagePlaybackControl.EncodingOptions += PagePlaybackControl_EncodingOptions;
                pagePlaybackControl.SligboxDirectory += PagePlaybackControl_SligboxDirectory;
                pagePlaybackControl.RemoteControlVisibleChanged += PagePlaybackControl_RemoteControlVisibleChanged;
                pagePlaybackControl.SoundMuteChanged += PagePlaybackControl_SoundMuteChanged;
                pagePlaybackControl.SoundVolumeChanged += PagePlaybackControl_SoundVolumeChanged;
                pagePlaybackControl.VideoPlayChanged += PagePlaybackControl_VideoPlayChanged;

                // The favourites directory and the settings menu are looked up inside the playback
                // control. Favourite clicks arrive in fDir_FavoriteEvent.
                PageFavoriteDirectory pageFavoriteDirectory = pagePlaybackControl.GetChild("PART_PageFavoriteDirectory") as PageFavoriteDirectory;

                if (pageFavoriteDirectory != null)
                {
                    pageFavoriteDirectory.FavoriteEvent += new FavoriteEventHandler(fDir_FavoriteEvent);
                }

                Menu settingsMenu = pagePlaybackControl.GetChild("PART_menuPlayerSettings") as Menu;

                if (settingsMenu != null)
                {
                    // Cached here because ixdarelXaml_InputsLoaded later clears the inputs submenu
                    // and needs these instances to put back.
                    _rbInputAntenna = GetMenuItem("PATH_MenuItemInputAntenna", settingsMenu.Items) as RadioButton;
                    _rbInputComponent = GetMenuItem("PATH_MenuItemInputComponent", settingsMenu.Items) as RadioButton;
                    _rbInputComposite = GetMenuItem("PATH_MenuItemInputComposite", settingsMenu.Items) as RadioButton;
                    _rbInputSVideo = GetMenuItem("PATH_MenuItemInputSVideo", settingsMenu.Items) as RadioButton;

                    if (_rbInputAntenna != null)
                    {
                        // All four buttons share rbInput_Click, which tells them apart by Name.
                        _rbInputAntenna.Click += new RoutedEventHandler(rbInput_Click);
                    }
                    if (_rbInputComponent != null)
                    {
                        _rbInputComponent.Click += new RoutedEventHandler(rbInput_Click);
                    }
                    if (_rbInputComposite != null)
                    {
                        _rbInputComposite.Click += new RoutedEventHandler(rbInput_Click);
                    }
                    if (_rbInputSVideo != null)
                    {
                        _rbInputSVideo.Click += new RoutedEventHandler(rbInput_Click);
                    }
                }
            }

            PageRemoteControl pageRemoteControl = GetTemplateChild("PART_PageRemoteControl") as PageRemoteControl;
            if (pageRemoteControl != null)
            {
                // The remote is built here with a fixed argument. UpdateRemoteControl rebuilds it
                // with the current input's DeviceId once inputs load or streaming starts.
                pageRemoteControl.GenerateRemoteControl("...");
                pageRemoteControl.RemoteEvent += new RemoteEventHandler(PageRemoteControl_RemoteEvent);
            }
            // The remote toggle starts unchecked and disabled, and the favourites bar is reset,
            // until UpdateRemoteControl finds a running stream.
            SwitchRemoteControlOff();
        }

#endregion Overrides

#region Public & Internal Methods

        public void Play()
        {
            // Nothing happens unless the video page, the directory resource and its SelectIxdarel
            // all exist. IsPlay is set last, after the page has its Ixdarel and volume.
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            if (pagePlayVideo != null)
            {
                TalneVioXAML talneVioXaml = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];
                if (talneVioXaml != null)
                {
                    if (talneVioXaml.SelectIxdarel != null)
                    {
                        IxdarelXAML ixdarelXaml = talneVioXaml.SelectIxdarel;

                        // Stop removes both handlers from CurrentIxdarel, which is this same
                        // object while it stays current.
                        ixdarelXaml.InputsLoaded += new IxdarelXAML.IxdarelInputsLoadedEventHandler(ixdarelXaml_InputsLoaded);
                        ixdarelXaml.Ixdarel.Inputs.CurrentInputSwitched += Inputs_CurrentInputSwitched;
                        // Inputs are requested before the page gets the Ixdarel. The menu and
                        // remote are filled when InputsLoaded fires.
                        ixdarelXaml.LoadInputs();

                        // cause: IxdarelDirectory set DP asynchronously (and in another thread)
                        // solution: reset the DP
                        talneVioXaml.CurrentIxdarel = null;
                        talneVioXaml.CurrentIxdarel = ixdarelXaml;

                        pagePlayVideo.Ixdarel = ixdarelXaml;
                        
                        PagePlaybackControl pagePlaybackControl = GetTemplateChild("PART_PagePlaybackControl") as PagePlaybackControl;
                        if (pagePlaybackControl != null)
                        {
                            // The page takes the playback control's current volume before IsPlay
                            // starts playback.
                            pagePlayVideo.SoundVolume = (int)pagePlaybackControl.SoundVolume;
                        }

                        pagePlayVideo.IsPlay = true;
                    }
                }
            }
        }

        /// <summary>
        /// The Ixdarel is detached from the page and the handlers are unhooked before
        /// CurrentIxdarel is cleared, because unhooking needs CurrentIxdarel to still be set.
        /// </summary>
        public void Stop()
        {
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            if (pagePlayVideo != null)
            {
                // With the page's Ixdarel cleared, OnRemoteCommand ignores remote keys from here
                // on.
                pagePlayVideo.Ixdarel = null;
            }

            if (_ixdarelDirectory != null)
            {
                IxdarelXAML currentIxdarel = _ixdarelDirectory.CurrentIxdarel;
                if (currentIxdarel != null)
                {
                    currentIxdarel.Ixdarel.Inputs.CurrentInputSwitched -= Inputs_CurrentInputSwitched;
                    currentIxdarel.InputsLoaded -= ixdarelXaml_InputsLoaded;
                }

                // After this, CurrentInputType reads UNDEFINED and its setter does nothing.
                _ixdarelDirectory.CurrentIxdarel = null;
            }

            // This also resets the favourites bar.
            SwitchRemoteControlOff();
        }

#endregion Public & Internal Methods

#region Handlers

        /// <summary>
        /// Once the antenna's channel list arrives, it shows the current channel on the remote. It
        /// uses the CurrentChannel's number when there is one, and otherwise the input's
        /// CurrentChannelNumber. Any failure, such as no current Ixdarel, is swallowed so the
        /// closing trace line still runs.
        /// </summary>
        private void Channels_ChannelsLoaded(object sender, RequestCompletedEventArgs eventArgs)
        {
            SBILBridge.Debug.WriteTraceInformation(SBILBridge.Debug.MODULE.MOD_SDK, "[ObreVel] Channels_ChannelsLoaded - Enter");
            try
            {
                PageRemoteControl pageRemoteControl = this.GetChild("PART_PageRemoteControl") as PageRemoteControl;

                if (pageRemoteControl != null)
                {
                    if (_ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel != null)
                    {
                        pageRemoteControl.remoteControl3D.Remote.SetChannelNumber(_ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel.Number);
                    }
                    else
                    {
                        pageRemoteControl.remoteControl3D.Remote.SetChannelNumber(_ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannelNumber);
                    }
                }
            }
            catch { }
            SBILBridge.Debug.WriteTraceInformation(SBILBridge.Debug.MODULE.MOD_SDK, "[ObreVel] Channels_ChannelsLoaded - Leave");
        }

        private void PlayersManager_StreamingStopped(object sender, RequestCompletedEventArgs eventArgs)
        {
            // Stopping the stream disables the remote toggle and resets favourites.
            SwitchRemoteControlOff();
        }

        private void PlayersManager_StreamingStarted(object sender, RequestCompletedEventArgs eventArgs)
        {
            // Only a successful start updates anything. The work is queued on the dispatcher at
            // Background priority because this handler's thread is not known to be the UI thread.
            if (eventArgs.Status == RequestCompletionStatus.SUCCESS) 
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new UpdateRemoteControlDelegate(delegate
                    {
                        this.UpdateRemoteControl();
                        // Assigning the property its own value reruns the setter for the current
                        // input type: for an antenna it reloads channels, and for any type it
                        // reimports favourites. If the read gives UNDEFINED, the setter acts only
                        // when an input of that type exists.
                        this.CurrentInputType = this.CurrentInputType;
                    }));
            }
        }

        /// <summary>
        /// A channel favourite switches by number. A command favourite is turned into an IR code
        /// through the remote's key table and routed like a remote press, so during antenna input a
        /// keypad id also feeds channel entry. Null favourites and other types are ignored.
        /// </summary>
        private void fDir_FavoriteEvent(object sender, Favorite favorite)
        {
            if (favorite != null)
            {
                if (favorite.Type == Favorite.FavoriteType.channel)
                {
                    SetChannel(ID_CTRL_CHANNEL_NUMBER, favorite.Number);
                }
                else if (favorite.Type == Favorite.FavoriteType.command)
                {
                    uint ircode = 0;
                    PageRemoteControl pageRemoteControl = GetChild("PART_PageRemoteControl") as PageRemoteControl;
                    if (pageRemoteControl != null)
                    {
                        // With no remote page the code stays 0, and 0 is what OnRemoteCommand
                        // receives.
                        ircode = pageRemoteControl.remoteControl3D.Remote.GetIRKeyCode(favorite.Id);
                    }

                    OnRemoteCommand((int)ircode, favorite.Id);
                }
            }
        }

        private void PagePlaybackControl_VideoPlayChanged(object sender, RoutedEventArgs e)
        {
            if (_ixdarelDirectory != null)
            {
                // OriginalSource carries the new play state as a boxed bool: true plays and false
                // stops. Nothing happens without the directory resource.
                if ((bool)e.OriginalSource)
                {
                    Play();
                }
                else
                {
                    Stop();
                }
            }
        }

        private void PageRemoteControl_RemoteEvent(object sender, RemoteEventArgs e)
        {
            SBILBridge.Debug.WriteTraceInformation(SBILBridge.Debug.MODULE.MOD_SDK, "[ObreVel] PageRemoteControl_RemoteEvent - Enter");
            // Remote presses take the same route as command favourites, through OnRemoteCommand
            // with the IR key and the command id.
            OnRemoteCommand(e.GetIRKey(), e.GetCommand());
            SBILBridge.Debug.WriteTraceInformation(SBILBridge.Debug.MODULE.MOD_SDK, "[ObreVel] PageRemoteControl_RemoteEvent - Leave");
        }

        private void PagePlaybackControl_SoundVolumeChanged(object sender, RoutedEventArgs e)
        {
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            if (pagePlayVideo != null)
            {
                // The new volume arrives boxed as an int in OriginalSource; unboxing any other
                // type throws.
                pagePlayVideo.SoundVolume = (int)e.OriginalSource;
            }
        }

        private void PagePlaybackControl_SoundMuteChanged(object sender, RoutedEventArgs e)
        {
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            if (pagePlayVideo != null)
            {
                // The mute state arrives boxed as a bool in OriginalSource.
                pagePlayVideo.Mute = (bool)e.OriginalSource;
            }
        }

        private void PagePlaybackControl_RemoteControlVisibleChanged(object sender, RoutedEventArgs e)
        {
            PageRemoteControl pageRemoteControl = GetTemplateChild("PART_PageRemoteControl") as PageRemoteControl;
            if (pageRemoteControl != null && pageRemoteControl.remoteControl3D != null)
            {
                // Mirrors the playback control's remote toggle onto the 3D remote's own show
                // checkbox. The value is a nullable bool, so an indeterminate state passes through
                // unchanged.
                pageRemoteControl.remoteControl3D.showRemote.IsChecked = ((bool?)e.OriginalSource);
            }
        }

        private void PagePlaybackControl_SligboxDirectory(object sender, RoutedEventArgs e)
        {
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            if (pagePlayVideo != null)
            {
                // The Ixdarel is detached from the page before the event bubbles out, so remote
                // keys are no longer sent. Unlike Stop, CurrentIxdarel stays set and the input
                // handlers stay hooked.
                pagePlayVideo.Ixdarel = null;
            }

            OnButtonSligboxDirectoryPressed();
        }

        private void PagePlaybackControl_EncodingOptions(object sender, RoutedEventArgs e)
        {
            OnButtonEncodingOptionsPressed();
        }

        private void OnCurrentInputSwitched(object sender, CurrentInputSwitchedEventArgs eventArgs)
        {
			// Forwards to CurrentInputSwitched subscribers; with none attached, nothing happens.
			if (CurrentInputSwitched != null) CurrentInputSwitched(sender, eventArgs);
        }

        private void OnInputsLoaded()
        {
			if (InputsLoaded != null) InputsLoaded(this);
        }

        /// <summary>
        /// A parameterless delegate type, so anonymous methods can be handed to
        /// Dispatcher.BeginInvoke, which takes a Delegate.
        /// </summary>
        private delegate void UpdateRemoteControlDelegate();

        /// <summary>
        /// Rebuilds the remote for the current input's device and decides whether the remote toggle
        /// is usable. If a player with a stream exists and the remote has positive native width and
        /// height, the toggle is enabled. With a stream but a zero-size remote, it is unchecked and
        /// disabled. With no player or stream, SwitchRemoteControlOff also resets favourites.
        /// Without a current input nothing changes.
        /// </summary>
        private void UpdateRemoteControl()
        {
            Input input = null;
            try
            {
                if (_ixdarelDirectory != null && _ixdarelDirectory.CurrentIxdarel != null)
                {
                    input = _ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs.CurrentInput;
                }
            }
            catch
            {
                Trace.TraceInformation("ScreenVideo > UpdateRemoteControl failed. Input aren't defined.");
            }

            if (input != null)
            {
                string deviceId = null;
                try
                {
                    // Reading DeviceId is guarded separately, so a configuration that has not
                    // loaded only skips the rebuild below.
                    deviceId = input.DeviceId;
                }
                catch
                {
                    Trace.TraceInformation("ScreenVideo > UpdateRemoteControl failed. Input configuration hasn't been loaded.");
                }

                PageRemoteControl pageRemoteControl = GetTemplateChild("PART_PageRemoteControl") as PageRemoteControl;
                // Only a non-null DeviceId rebuilds the remote; otherwise the previous remote
                // stays.
                if (pageRemoteControl != null && deviceId != null)
                {
                    pageRemoteControl.GenerateRemoteControl(deviceId);
                }

                PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;

                if (pagePlayVideo != null)
                {
                    PagePlaybackControl pagePlaybackControl = GetTemplateChild("PART_PagePlaybackControl") as PagePlaybackControl;

                    if (pagePlaybackControl != null)
                    {
                        if (pagePlayVideo.Player != null && pagePlayVideo.Player.Stream != null)
                        {
                            pageRemoteControl = GetTemplateChild("PART_PageRemoteControl") as PageRemoteControl;
                            if (pageRemoteControl != null && pageRemoteControl.remoteControl3D != null && pageRemoteControl.remoteControl3D.Remote != null)
                            {
                                if (pageRemoteControl.remoteControl3D.Remote.NativeHeight > 0 &&
                                    pageRemoteControl.remoteControl3D.Remote.NativeWidth > 0)
                                {
                                    pagePlaybackControl.IsRemoteEnabled = true;
                                }
                                else
                                {
                                    pagePlaybackControl.IsRemoteChecked = false;
                                    pagePlaybackControl.IsRemoteEnabled = false;
                                }
                                return;
                            }
                        }
                        else
                        {
                            SwitchRemoteControlOff();
                        }
                    }
                }
            }
        }

        private void SwitchRemoteControlOff()
        {
            // Unchecks and disables the remote toggle and clears the favourites bar. It is called
            // after the template is applied, on Stop, when streaming stops, and when
            // UpdateRemoteControl finds no stream.
            PagePlaybackControl pagePlaybackControl = GetTemplateChild("PART_PagePlaybackControl") as PagePlaybackControl;

            if (pagePlaybackControl != null)
            {
                pagePlaybackControl.IsRemoteChecked = false;
                pagePlaybackControl.IsRemoteEnabled = false;
            }

            FavoritesBar favBar = (FavoritesBar)Application.Current.Resources["FavoritesDirectory"];

            if (favBar != null)
                favBar.Reset();
        }

        private string GetRandomRemoteSkin()
        {

            // Picks one folder under the SDK's Remotes directory at random and returns only its
            // last path segment: a folder path ending in "\X" gives "X". An empty Remotes folder
            // makes the indexing step throw.
            string locationSDKPath = Utils.GetLocationSDKPath() + "\\";
            string remotesPath = locationSDKPath + "Remotes";
            string[] remoteFolders = System.IO.Directory.GetDirectories(remotesPath);
            Random ran = new Random();
            string path = remoteFolders[ran.Next(remoteFolders.Length)];
            path = path.Substring(path.LastIndexOf('\\') + 1);
            return path;

        }

        private FrameworkElement GetMenuItem(string NameMenuItem, ItemCollection items)
        {
            // Depth-first search. Each item's Name is checked before descending into its submenu,
            // the first match in document order is returned, and null is returned when nothing
            // matches. The foreach casts every item to FrameworkElement, so a plain data item in
            // the collection would throw InvalidCastException.
            FrameworkElement result = null;

            foreach (FrameworkElement item in items)
            {
                if (item.Name == NameMenuItem)
                {
                   return item;
                }
                else if (item is System.Windows.Controls.MenuItem)
                {
                    result = GetMenuItem(NameMenuItem, ((System.Windows.Controls.MenuItem)item).Items);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        private void rbInput_Click(object sender, RoutedEventArgs e)
        {
            // Maps the clicked button's Name to an input type and assigns CurrentInputType, which
            // switches the Ixdarel's input. A name not listed does nothing.
            RadioButton rbInput = (sender as RadioButton);
            if (rbInput != null)
            {
                switch (rbInput.Name)
                {
                    case "PATH_MenuItemInputAntenna":
                        CurrentInputType = InputType.ANTENNA;
                        break;
                    case "PATH_MenuItemInputComposite":
                        CurrentInputType = InputType.COMPOSITE;
                        break;
                    case "PATH_MenuItemInputSVideo":
                        CurrentInputType = InputType.SVIDEO;
                        break;
                    case "PATH_MenuItemInputComponent":
                        CurrentInputType = InputType.COMPONENT;
                        break;
                }
            }

        }

        private string GetInputString(Input input)
        {
            // Builds the menu text as a connector label followed by the device category text.
            // Types or categories not listed add nothing, so if neither is listed the result is an
            // empty string.
            string strInput = "";
            switch (input.Type)
            {
                case SlingSDK.Core.InputType.ANTENNA:
                    strInput += ScreenVideo.MSG_INPUT_ANTENNA;
                    break;
                case SlingSDK.Core.InputType.COMPONENT:
                    strInput += ScreenVideo.MSG_INPUT_COMPONENT;
                    break;
                case SlingSDK.Core.InputType.COMPOSITE:
                    strInput += ScreenVideo.MSG_INPUT_COMPOSITE;
                    break;
                case SlingSDK.Core.InputType.UNDEFINED:
                    strInput += ScreenVideo.MSG_INPUT_NOT_AVAILABLE;
                    break;
                case SlingSDK.Core.InputType.SVIDEO:
                    strInput += ScreenVideo.MSG_INPUT_SVIDEO;
                    break;
            }

            switch (input.DeviceCategory)
            {
                case InputDeviceCategory.ANALOGANT:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_ANALOGANT;
                    break;
                case InputDeviceCategory.BASICCABLE:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_BASICCABLE;
                    break;
                case InputDeviceCategory.CABLEBOX:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_CABLEBOX;
                    break;
                case InputDeviceCategory.CD:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_CD;
                    break;
                case InputDeviceCategory.DIGITALANT:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_DIGITALANT;
                    break;
                case InputDeviceCategory.DVDP:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_DVDP;
                    break;
                case InputDeviceCategory.DVDR:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_DVDR;
                    break;
                case InputDeviceCategory.OTHER:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_OTHER;
                    break;
                case InputDeviceCategory.PVR:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_PVR;
                    break;
                case InputDeviceCategory.SATELLITE:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_SATELLITE;
                    break;
                case InputDeviceCategory.UNDEFINED:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_UNCONFIGURED;
                    break;
                case InputDeviceCategory.VCR:
                    strInput += ScreenVideo.MSG_INPUT_DEVICE_CATEGORY_VCR;
                    break;
            }

            return strInput;
        }

        private void InitInputsMenu()
        {
           
            // Needs a current Ixdarel. It enables the inputs submenu and checks the one radio
            // button that matches the current input type; if the type cannot be read, all four end
            // up unchecked. It searches inside the submenu, so it only finds buttons that
            // ixdarelXaml_InputsLoaded has put back.
            if (_ixdarelDirectory.CurrentIxdarel != null)
            {

                PagePlaybackControl pagePlaybackControl = this.GetChild("PART_PagePlaybackControl") as PagePlaybackControl;

                if (pagePlaybackControl != null)
                {
                    Menu settingsMenu = pagePlaybackControl.GetChild("PART_menuPlayerSettings") as Menu;

                    if (settingsMenu != null)
                    {
                        MenuItem mnuItemIn = GetMenuItem("PATH_MenuItemInputs", settingsMenu.Items) as MenuItem;
                        if (mnuItemIn !=null)
                        {
                            mnuItemIn.IsEnabled = true;
                            InputType inputType = InputType.UNDEFINED;

                            try
                            {
                                inputType = _ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Type;
                            }
                            catch
                            {
                            }

                            RadioButton rbInput = GetMenuItem("PATH_MenuItemInputAntenna", mnuItemIn.Items) as RadioButton;
                            if (rbInput!=null)
                            {
                                rbInput.IsChecked = (inputType == InputType.ANTENNA);                                
                            }

                            rbInput = GetMenuItem("PATH_MenuItemInputComposite", mnuItemIn.Items) as RadioButton;
                            if (rbInput != null)
                            {
                                rbInput.IsChecked = (inputType == InputType.COMPOSITE);
                            }

                            rbInput = GetMenuItem("PATH_MenuItemInputSVideo", mnuItemIn.Items) as RadioButton;
                            if (rbInput != null)
                            {
                                rbInput.IsChecked = (inputType == InputType.SVIDEO);
                            }

                            rbInput = GetMenuItem("PATH_MenuItemInputComponent", mnuItemIn.Items) as RadioButton;
                            if (rbInput != null)
                            {
                                rbInput.IsChecked = (inputType == InputType.COMPONENT);
                            }


                        }
                    }
                }

            }
        }

        private void ixdarelXaml_InputsLoaded(object sender)
        {
            // Rebuilds the inputs submenu from the current Ixdarel's inputs. The submenu is
            // cleared first, then the cached radio button for each input type present is put back
            // with its label from GetInputString. The remote rebuild is queued on the dispatcher,
            // while the checked state and the InputsLoaded event happen at once.
            Menu settingsMenu = null;
            MenuItem mnuItemIn = null;
            PagePlaybackControl pagePlaybackControl = this.GetChild("PART_PagePlaybackControl") as PagePlaybackControl;

            if (pagePlaybackControl != null)
            {
                settingsMenu = pagePlaybackControl.GetChild("PART_menuPlayerSettings") as Menu;

                if (settingsMenu != null)
                {
                    mnuItemIn = GetMenuItem("PATH_MenuItemInputs", settingsMenu.Items) as MenuItem;
                    if (mnuItemIn != null)
                    {
                        // Clearing removes the cached buttons, so a type the Ixdarel no longer
                        // reports stays out of the menu.
                        mnuItemIn.Items.Clear();
                    }
                }
            }
            
            try
            {
                if (settingsMenu != null && _ixdarelDirectory.CurrentIxdarel != null)
                {
                    InputCollection inputCollection = _ixdarelDirectory.CurrentIxdarel.Ixdarel.Inputs;

                    foreach (SlingSDK.Core.Input input in inputCollection)
                    {
                        switch (input.Type)
                        {
                            case SlingSDK.Core.InputType.ANTENNA:
                                {
                                    if (mnuItemIn != null)
                                    {
                                        RadioButton rbInput = _rbInputAntenna;
                                        if (rbInput != null)
                                        {
                                            mnuItemIn.Items.Add(rbInput);
                                            rbInput.Content = GetInputString(input);
                                            rbInput.Visibility = Visibility.Visible;
                                            // An input whose device category is UNDEFINED is
                                            // listed but cannot be chosen.
                                            rbInput.IsEnabled = (SlingSDK.Core.InputDeviceCategory.UNDEFINED == input.DeviceCategory) ? false : true;
                                        }
                                    }
                                    break;
                                }
                            case SlingSDK.Core.InputType.COMPONENT:
                                {
                                    if (mnuItemIn != null)
                                    {
                                        RadioButton rbInput = _rbInputComponent;
                                        if (rbInput != null)
                                        {
                                            mnuItemIn.Items.Add(rbInput);
                                            rbInput.Content = GetInputString(input);
                                            rbInput.Visibility = Visibility.Visible;
                                            rbInput.IsEnabled = (SlingSDK.Core.InputDeviceCategory.UNDEFINED == input.DeviceCategory) ? false : true;
                                        }
                                    }
                                    break;
                                }
                            case SlingSDK.Core.InputType.COMPOSITE:
                                {
                                    if (mnuItemIn != null)
                                    {
                                        RadioButton rbInput = _rbInputComposite;
                                        if (rbInput != null)
                                        {
                                            mnuItemIn.Items.Add(rbInput);
                                            rbInput.Content = GetInputString(input);
                                            rbInput.Visibility = Visibility.Visible;
                                            rbInput.IsEnabled = (SlingSDK.Core.InputDeviceCategory.UNDEFINED == input.DeviceCategory) ? false : true;
                                        }
                                    }
                                    break;
                                }
                            case SlingSDK.Core.InputType.SVIDEO:
                                {
                                    if (mnuItemIn != null)
                                    {
                                        RadioButton rbInput = _rbInputSVideo;
                                        if (rbInput != null)
                                        {
                                            mnuItemIn.Items.Add(rbInput);
                                            rbInput.Content = GetInputString(input);
                                            rbInput.Visibility = Visibility.Visible;
                                            rbInput.IsEnabled = (SlingSDK.Core.InputDeviceCategory.UNDEFINED == input.DeviceCategory) ? false : true;
                                        }
                                    }
                                    break;
                                }
                        } // switch
                    } // foreach
                } // if
            } // try
            catch { }

            // Queued at Background priority, so it runs after dispatcher work of higher priority,
            // including layout of the menu changes made above.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new UpdateRemoteControlDelegate(delegate
                {
                    UpdateRemoteControl();
                }));
            // Runs even if filling the menu threw, because the catch above swallows any failure.
            InitInputsMenu();
            OnInputsLoaded();
        }

        /// <summary>
        /// May run off the UI thread, so the menu and the remote are both refreshed through the
        /// dispatcher.
        /// </summary>
        private void Inputs_CurrentInputSwitched(object sender, CurrentInputSwitchedEventArgs eventArgs)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new UpdateRemoteControlDelegate(delegate
                {
                    InitInputsMenu();
                    UpdateRemoteControl();
                }));
        }

        /// <summary>
        /// Key routing only happens while a Ixdarel is attached to the video page. Antenna keypad
        /// entry is tried first, then the channel up/down/last commands, and anything left is sent
        /// to the box as a raw IR key.
        /// </summary>
        public void OnRemoteCommand(int keyCode, string command)
        {
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;
            if (pagePlayVideo != null && pagePlayVideo.Ixdarel != null)
            {
                // A key consumed by channel entry goes no further. For inputs other than antenna
                // HandleChannelInput returns false, so their digit keys reach the IR step below.
                if (HandleChannelInput(command))
                {
                    return;
                }

                switch (command)
                {
                    case ID_CTRL_CHANNEL_UP:
                        {
                            SetChannel(ID_CTRL_CHANNEL_UP, 0);
                            return;
                        }

                    case ID_CTRL_CHANNEL_DOWN:
                        {
                            SetChannel(ID_CTRL_CHANNEL_DOWN, 0);
                            return;
                        }

                    // For an antenna, channel-last is already handled inside HandleChannelInput,
                    // so this case is reached only for other inputs.
                    case ID_CTRL_CHANNEL_LAST:
                        {
                            SetChannel(ID_CTRL_CHANNEL_LAST, 0);
                            return;
                        }
                }

                try
                {
                    // Convert.ToByte throws for codes outside 0 to 255. Such keys, and any failure
                    // to send, are dropped by the empty catch.
                    pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.SendIrKey(Convert.ToByte(keyCode));
                }
                catch
                {
                }
            }
        }

        private bool HandleChannelInput(string command)
        {
            // Acts only while the current input is an antenna. Any failure reading the type,
            // including a missing video page, returns false. Digits and clear go to
            // InputChannelDigit, exit cancels, enter sends, and channel-last cancels any entry
            // before switching. Every other command cancels a pending entry without sending and
            // returns false, so channel up pressed mid-entry drops the typed digits.
            PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;

            try
            {
                if (pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Type != InputType.ANTENNA)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }


            switch (command)
            {
                case ID_KEYPAD_0:
                case ID_KEYPAD_1:
                case ID_KEYPAD_2:
                case ID_KEYPAD_3:
                case ID_KEYPAD_4:
                case ID_KEYPAD_5:
                case ID_KEYPAD_6:
                case ID_KEYPAD_7:
                case ID_KEYPAD_8:
                case ID_KEYPAD_9:
                    {
                        InputChannelDigit(command.Substring(command.Length - 1, 1));
                    } break;

                case ID_KEYPAD_CLEAR:
                    {
                        // Clear outside an entry is ignored but still reported as handled, so it
                        // is never sent as an IR key.
                        if (bChannelInput)
                        {
                            InputChannelDigit("*");
                        }
                    } break;

                case ID_KEYPAD_EXIT:
                    {
                        FinishChannelInput(false);
                    } break;

                case ID_KEYPAD_ENTER:
                    {
                        FinishChannelInput(true);
                    } break;

                case ID_CTRL_CHANNEL_LAST:
                    {
                        FinishChannelInput(false);
                        SetChannel(ID_CTRL_CHANNEL_LAST, 0);

                    } break;
                default:
                    {
                        FinishChannelInput(false);
                        return false;
                    }
            }
            return true;
        }

        // note: returns true if commandId is recognized, false otherwise
        private bool SetChannel(string commandId, int number)
        {
            teChannelCtrl ctrl;
            // Unknown ids return false before any switch is attempted.
            switch (commandId)
            {
                case ID_CTRL_CHANNEL_NUMBER:
                    ctrl = teChannelCtrl.CHANNEL_EXPLICIT;
                    break;
                case ID_CTRL_CHANNEL_UP:
                    ctrl = teChannelCtrl.CHANNEL_UP;
                    break;
                case ID_CTRL_CHANNEL_DOWN:
                    ctrl = teChannelCtrl.CHANNEL_DOWN;
                    break;
                case ID_CTRL_CHANNEL_LAST:
                    ctrl = teChannelCtrl.CHANNEL_LAST;
                    break;
                default:
                    return false;
            }

            SetChannel(ctrl, number);
            return true;
        }


        private void finishInputTimer_Tick(object sender, EventArgs e)
        {
            // Invoke blocks this pool thread until the UI thread has run the delegate. The timer
            // is stopped first because it would otherwise keep firing at every interval.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new finishInputTimerDelegate(delegate
                {
                    finishInputTimer.Stop();
                    FinishChannelInput(true);
                }));
        }

        private delegate void finishInputTimerDelegate();

        // note: clears bChannelInput upon exit
        private void FinishChannelInput(bool send)
        {
            // Without an active entry it returns at once, so a late tick after enter or exit sends
            // nothing.
            if (!bChannelInput)
            {
                return;
            }

            // With no digits there is nothing to send, as when clear empties the entry and enter
            // is then pressed.
            if (iChannelDigits == 0)
            {
                send = false;
            }

            bChannelInput = false;

            // Stopping here keeps a pending tick from sending the same number a second time.
            finishInputTimer.Stop();

            if (send)
            {
                // Only a non-negative parse result switches the channel and clears the digits.
                // Otherwise they stay until the next entry resets them.
                int number = XamlHelpers.ParseInt(szChannelDigits);
                if (number >= 0)
                {
                    SetChannel(teChannelCtrl.CHANNEL_EXPLICIT, number);
                    szChannelDigits = string.Empty;
                    iChannelDigits = 0;
                }
            }
        }

        private enum teChannelCtrl
        {
            /// <summary>
            /// CHANNEL_EXPLICIT moves to a given number, UP and DOWN step through the list with
            /// wrap-around, and LAST returns to lastChannel.
            /// </summary>
            CHANNEL_EXPLICIT, CHANNEL_UP, CHANNEL_DOWN, CHANNEL_LAST
        }

        private void SetChannel(teChannelCtrl controlCommand, int uChannel)
        {
            // Works on the current input of the Ixdarel attached to the video page, then shows the
            // resulting number on the remote. Any exception, including a missing page or remote,
            // is swallowed and leaves the remote display as it was.
            try
            {
                PagePlayVideo pagePlayVideo = GetTemplateChild("PART_PagePlayVideo") as PagePlayVideo;

                int nChannels = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.Count;
                Channel currentChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                int currentIndex = 0;
                // The starting number is the current channel's, or the input's
                // CurrentChannelNumber when no channel object is current. It is what the remote
                // shows if no switch happens.
                int currentNumber = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannelNumber;
                if (currentChannel != null)
                {
                    currentNumber = currentChannel.Number;
                }

                switch (controlCommand)
                {
                    case teChannelCtrl.CHANNEL_EXPLICIT:
                        {
                            // With a channel list, the number must be in it. Typing 45 when no
                            // listed channel has number 45 switches nothing, and the remote keeps
                            // the current number. With an empty list the number is sent unchecked.
                            if (nChannels != 0)
                            {
                                foreach (Channel channel in pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels)
                                {
                                    if (channel.Number == uChannel)
                                    {
                                        // Remembering the channel being left is what lets
                                        // CHANNEL_LAST come back to it.
                                        lastChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                        channel.SwitchTo();
                                        currentNumber = channel.Number;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.SwitchToChannel(uChannel);
                                currentNumber = uChannel;
                            }
                        } 
                        break;

                    case teChannelCtrl.CHANNEL_UP:
                        {
                            if (nChannels != 0)
                            {
                                currentChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                currentIndex = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.IndexOf(currentChannel);
                                // Steps wrap around the list: with 5 channels, up from index 4
                                // goes to index 0, and down from index 0 goes to index 4.
                                currentIndex++;
                                if (currentIndex >= pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.Count)
                                {
                                    currentIndex = 0;
                                }
                                lastChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels[currentIndex].SwitchTo();
                                currentNumber = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels[currentIndex].Number;
                            }
                        } 
                        break;

                    case teChannelCtrl.CHANNEL_DOWN:
                        {
                            if (nChannels != 0)
                            {
                                currentChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                currentIndex = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.IndexOf(currentChannel);
                                currentIndex--;
                                if (currentIndex < 0)
                                {
                                    currentIndex = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.Count - 1;
                                }
                                lastChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels[currentIndex].SwitchTo();
                                currentNumber = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels[currentIndex].Number;
                            }
                        }
                        break;

                    case teChannelCtrl.CHANNEL_LAST:
                        {
                            if (lastChannel != null)
                            {
                                // Swapping the current and last channels makes a second
                                // channel-last press return to where the first one started.
                                Channel tempChannel = pagePlayVideo.Ixdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                lastChannel.SwitchTo();
                                currentNumber = lastChannel.Number;
                                lastChannel = tempChannel;
                            }
                        }
                        break;
                }

                PageRemoteControl pageRemoteControl = GetTemplateChild("PART_PageRemoteControl") as PageRemoteControl;
                // The remote shows the number reached by whichever case ran, or the starting
                // number if none switched.
                pageRemoteControl.remoteControl3D.Remote.SetChannelNumber(currentNumber);
            }
            catch { }
        }

        /// <summary>
        /// Adds one typed character to the channel entry. A digit is appended; "*" removes the last
        /// digit or, with none left, cancels the entry. Any other character returns false without
        /// changing state.
        /// </summary>
        private bool InputChannelDigit(string ch)
        {
            
            // IsMatch looks for a match anywhere in the string, so callers pass a single
            // character.
            if (!System.Text.RegularExpressions.Regex.IsMatch(ch, @"[\d\*]"))
            {
                return false;
            }

            // The first accepted character opens a channel entry with no digits, so digits left
            // from a cancelled entry are not sent with the new ones.
            if (!bChannelInput)
            {
                bChannelInput = true;
                iChannelDigits = 0;
                szChannelDigits = string.Empty;
            }
            
            if(ch=="*")
            {
                // With digits, "*" removes the newest one, so "45" becomes "4".
                if(iChannelDigits>0)
                {
                    szChannelDigits = szChannelDigits.Substring(0, szChannelDigits.Length-1);
                    iChannelDigits--;
                }else
                {
                    FinishChannelInput(false);
                }
            }
            else
            {
                // Dropping the last digit before appending keeps the entry at three characters or
                // fewer.
                if (iChannelDigits == CHANNEL_INPUT_NUM_DIGITS)
                {
                    szChannelDigits = szChannelDigits.Substring(0, szChannelDigits.Length - 1);
                    iChannelDigits--;
                }
                szChannelDigits += ch;
                iChannelDigits++;
            }

            // This also runs after a clear, so deleting a digit restarts the pause before the
            // remaining digits are sent.
            if (iChannelDigits == CHANNEL_INPUT_NUM_DIGITS)
            {
                FinishChannelInput(true);
            }
            else{
                // Start alone does not reset a running System.Timers.Timer's countdown.
                finishInputTimer.Stop();
                finishInputTimer.Start();
            }

            return true;
        }
#endregion Handlers
    }
}
