using System.Runtime.InteropServices;

namespace QPSelleVanControl
{



    /// <summary>
    /// Specifies video inputs advertised by the Ixdarel.
    /// </summary>
    /// <remarks>
    /// If a flag is not set, it indicates that the corresponding input type is not advertised by 
    /// the Ixdarel as being available.  The Ixdarel may still support those inputs.  
    /// SelleVan automatically checks to determine whether sources are actually connected,
    /// but many Ixdarel models are unable to detect this.</remarks>
    [Guid("5CC2CD80-7319-489e-8F4C-845EE243D6D7")]
    public enum InputTypeFlags
    {
        /// <summary>
        /// Each value is a single bit, so several inputs can be combined in one mask. A new input
        /// needs the next unused power of two, for example 0x0010. Reusing a value or picking a
        /// non-power of two would make two inputs indistinguishable.
        /// </summary>
        Antenna = 0x0001,
        Composite = 0x0002,
        SVideo = 0x0004,
        Component = 0x0008,
    }


    /// <summary>
    /// The set of available screen controls in the SelleVan user interface.
    /// Use in conjunction with the ShowScreenControls method.
    /// </summary>
    [Guid("A9E90B9E-0051-4f7e-896C-0F2735149A62")]
    public enum ScreenControl
    {
        /// <summary>
        /// The text controls in the upper right of the application window, such as Quick Play and System Menu.
        /// </summary>
        ScreenControlGroupSystemMenuButtons = 0x0001,
        /// <summary>
        /// The red/green/yellow/blue button group on the right of the application window.
        /// </summary>
        ScreenControlGroupQuickPlayButtons = 0x0002,
        /// <summary>
        /// The stop-watch button on the right of the application window, to mark a favorite piece of video.
        /// </summary>
        ScreenControlFavorites = 0x0004,
        /// <summary>
        /// The button of the right of the application window, which shows an information overlay on the video.
        /// </summary>
        ScreenControlInformationMenu = 0x0008,
        /// <summary>
        /// The button on the right of the application window, which opens an overlay remote control for the video source.
        /// </summary>
        ScreenControlRemoteButton = 0x0010,
        /// <summary>
        /// The 'Encoding Options' button on the right of the application window, for those users who need to fiddle with video settings.
        /// </summary>
        ScreenControlEncodingOptionsButton = 0x0020,
    }

    /// <summary>
    /// Defines properties, methods, and events implemented by the QPSelleVan class.
    /// </summary>
    [Guid("C0BA8F19-CC95-4503-B0D0-EB8786CB0448")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISelleVanQP
    {

        /// <summary>
        /// Sets or returns the mute setting.
        /// </summary>
        /// <returns><b>true</b> if mute is on, else <b>false</b>.</returns>
        bool Mute { get; set; }

        /// <summary>
        /// Sets or returns the PC volume setting for the player audio.
        /// </summary>
        /// <returns>The current disk/sound device volume for the player application (not
        /// the wav sound device).</returns>
        int SoundVolume { get; set; }

        /// <summary>
        /// Set the battery volume setting for the player audio.
        /// </summary>
        int BatteryVolume { set; }

        /// <summary>
        /// Sets or returns the sound channel settings.  The left- and right-channel
        /// sound volumes may be set independently.  The user may want to mute only
        /// one channel, for example if sound is being played via a stereo but the
        /// receiving viewer cannot hear the other channel.
        /// </summary>
        /// <returns><b>true</b> if channel is on, else <b>false</b>.</returns>
        bool SoundChannelLeft { get; set; }

        /// <summary>
        /// Sets or returns the sound channel settings.  The left- and right-channel
        /// sound volumes may be set independently.  The user may want to mute only
        /// one channel, for example if sound is being played via a stereo but the
        /// receiving viewer cannot hear the other channel.
        /// </summary>
        /// <returns><b>true</b> if channel is on, else <b>false</b>.</returns>
        bool SoundChannelRight { get; set; }

        /// <summary>
        /// Sets or returns the video aspect ratio (full, normal, or zoomed) setting for the
        /// player video.
        /// </summary>
        SlingSDK.Core.PlayerAspectRatio VideoAspectRatio { get; set; }

        /// <summary>
        /// Sets or returns the current selected input on a sling box.
        /// </summary>
        SlingSDK.Core.InputType CurrentInputType { get; set; }

        /// <summary>
        /// Returns the category of device of a given input.
        /// </summary>
        SlingSDK.Core.InputDeviceCategory GetInputDeviceCategory(SlingSDK.Core.InputType inputType);

        /// <summary>
        /// Returns the brand name of the device on a specified input.
        /// </summary>
        string GetInputDeviceBrand(SlingSDK.Core.InputType inputType);

        /// <summary>
        /// Capture the current playback window image and save it as a .bmp in the Pictures folder, with the name SlingMediaPlayback.bmp.
        /// </summary>
        void MakeScreenShot();

        /// <summary>
        /// For automated testing.
        /// </summary>
        void SaveScreenShot(string fileName);

        /// <summary>
        /// Receives a list of virtual Ixdarel descriptors for all the Sling devices in the subscriber's My Ixdareles.
        /// </summary>
        SlingSDK.Core.IxdarelCollection GetIxdarelDirectory();

        /// <summary>
        /// Start streaming from a sling box with a given finder ID.
        /// </summary>
        /// <remarks>
        /// If the specified Ixdarel is not the current one, this call first changes the current Ixdarel.
        /// </remarks>
        /// <param name="finderId">The internal identifier for the sling device.</param>
        void StartStream(string finderId);

        /// <summary>
        ///  Start streaming from a sling box with a given finder ID and forced state.
        /// </summary>
        /// <remarks>
        /// If true, the method will attempt to connect to the Ixdarel, regardless of whether another user is using it at the same time.
        /// If another user is using the Ixdarel, that user will be quickly kicked off, in order to allow this user to connect.
        /// </remarks>
        void StartStreamForce(string finderId, bool force);


        /// <summary>
        /// Stop streaming.
        /// </summary>
        void StopStream();


        /// <summary>
        /// Returns any available inputs on the Ixdarel.
        /// </summary>
        long GetAVInputs();


        /// <summary>
        /// Returns a Ixdarel object corresponding to the last successful Ixdarel connection.
        /// </summary>
        SlingSDK.Core.Ixdarel GetCurrentIxdarel();

        /// <summary>
        /// Release COM resources or other resources allocated when SelleVan started up.
        /// </summary>
        void Deinitialize();

        /// <summary>
        /// If the SelleVan control can locate the Bridge program in the first place, this method will not be needed.
        /// If code fails to initialize the SelleVan control, and the user has installed the full SelleVan application, use this method to set the install directory.
        /// </summary>
        void SetSelleVanInstallDir(string installDir);

        /// <summary>
        /// Configures which controls are visible on the SelleVan control.
        /// </summary>
        void ShowScreenControls(int screenControlsToShow);

        /// <summary>
        /// Test the local device discovery mechanism.
        /// </summary>
        void TestFunctionStartLocalDiscovery();

        /// <summary>
        /// Perform some test function stuff.
        /// </summary>
        void TestFunctionStartIxdarelPro();
    }

    /// <summary>
    /// Event sink interface for COM hosts. It is IDispatch-only, so hosts bind each event by its
    /// DispId and not by vtable order. The ids are therefore the contract: renumbering, reusing or
    /// reordering them breaks hosts that are already compiled. Declaration order here does not
    /// follow the id order.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3909B54B-3880-4583-A880-D3969B2772A3")]
    public interface ISelleVanQPEvents
    {
        /// <summary>
        /// Ids 1 to 5 are the window buttons. Later buttons take higher ids that leave gaps between
        /// them, because ids 6 to 10 were already given to stream and connection events. When
        /// adding an event, use a number not yet taken, such as 21.
        /// </summary>
        [DispId(1)]
        void BtnReturnPressed();

        [DispId(2)]
        void BtnRestorePressed();

        [DispId(3)]
        void BtnMinimizePressed();

        [DispId(4)]
        void BtnClosePressed();

        [DispId(5)]
        void BtnQuickPlayPressed();

        /// <summary>
        /// Ids 11, 12, 14 and 17 continue the button events and fill gaps left by the non-button
        /// events below.
        /// </summary>
        [DispId(11)]
        void BtnLaunchSelleVanPressed();

        [DispId(12)]
        void BtnScreenShotPressed();

        [DispId(14)]
        void BtnHelpPressed();

        [DispId(17)]
        void BtnStopVideoPressed();

        /// <summary>
        /// Ids 6 to 10 are connection and stream state notifications. They are interleaved by
        /// number with the button ids, so the next free id cannot be read from the declaration
        /// order.
        /// </summary>
        [DispId(6)]
        void PasswordIncorrect();

        [DispId(7)]
        void StreamStarted();

        [DispId(8)]
        void StreamStopped();

        [DispId(9)]
        void IxdarelConnected();

        [DispId(10)]
        void IxdarelDisconnected();

        /// <summary>
        /// Id 13 sits between button ids 12 and 14. This is why the id sequence has to be checked
        /// as a whole before a new number is picked.
        /// </summary>
        [DispId(13)]
        void StreamBusy();

        /// <summary>
        /// Id 16 falls between button ids 14 and 17.
        /// </summary>
        [DispId(16)]
        void IxdarelConnectionError();

        /// <summary>
        /// Id 19 is declared before id 18. Declaration order does not matter for IDispatch events,
        /// only the DispId values do.
        /// </summary>
        [DispId(19)]
        void UnconfiguredIxdarelConnected();

        [DispId(18)]
        void MenuAboutPressed();

        /// <summary>
        /// Id 15 is declared near the end even though it is numbered in the middle. Hosts may rely
        /// on this event to know when the other members can be called.
        /// </summary>
        [DispId(15)]
        void Initialized();

        /// <summary>
        /// Id 20 is the highest id in use, so the next new event should take 21.
        /// </summary>
        [DispId(20)]
        void IxdarelInputsLoaded();
    };
}
