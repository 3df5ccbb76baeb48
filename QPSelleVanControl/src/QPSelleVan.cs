using System;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.IO;
using System.Text;
using System.Windows.Input;

namespace QPSelleVanControl
{
	/// <summary>
	/// Windows Forms control exposed to COM that hosts the Sellevan screen.
	/// </summary>
	[Guid("FC1E40B1-39F5-456b-950C-54EE7D0C6846")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ISelleVanQP))]
	[ComSourceInterfaces(typeof(ISelleVanQPEvents))]
	public class QPSelleVan : System.Windows.Forms.Control, ISelleVanQP
	{
		#region local variables

		private string _selleVanInstallDir;
		private ObreVel.Screens.ScreenPlayer _player;
		private System.Windows.Application _app;

		private ObreVel.Core.TalneVioXAML _ixdarelDirectory;
		private ObreVel.Managers.OptionsManager _optionsManager;
		private ObreVel.Managers.BunchStructure _bunch;
		private System.Windows.Forms.Integration.ElementHost _host;

		// settings variables
		private bool _SoundChannelLeft;
		private bool _SoundChannelRight;
		private SlingSDK.Core.PlayerAspectRatio _VideoAspectRatio;
		private SlingSDK.Core.InputType _InputDeviceType;

		#endregion

		#region Delegates

		//note these are simply signatures of delegates, not the actual event handling
		//delegates
		//If you need to add events to this interface, declare the event handling delegates first.

		/// <summary>
		/// A delegate that will signfy a click event has occured.  This event carries no arguments.
		/// It will be sent acros the COM interface
		/// </summary>
		
		[ComVisible(false)]
		public delegate void ButtonPressedEvent();		// No data can be returned when this event is fired ...

		/// <summary>
		/// A basic delegate for basic event
		/// </summary>
		[ComVisible(false)]
		public delegate void BasicEvent();

		#endregion

		#region Delegate events

		#region Events fireded from player

		/// <summary>
		/// An event fired when ``Back'' button pressed in ScreenVideo.
		/// </summary>
		public event ButtonPressedEvent BtnReturnPressed;
		private void RaiseBtnReturnPressed()
		{
			if (BtnReturnPressed != null)
				BtnReturnPressed();
		}

		/// <summary>
		/// An event fired when ``Restore'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnRestorePressed;
		private void RaiseBtnRestorePressed()
		{
			if (BtnRestorePressed != null)
				BtnRestorePressed();
		}

		/// <summary>
		/// An event fired when ``Minimize'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnMinimizePressed;
		private void RaiseBtnMinimizePressed()
		{
			if (BtnMinimizePressed != null)
				BtnMinimizePressed();
		}

		/// <summary>
		/// An event fired when ``Close'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnClosePressed;
		private void RaiseBtnClosePressed()
		{
			if (BtnClosePressed != null)
				BtnClosePressed();
		}

		/// <summary>
		/// An event fired when ``Quick Play'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnQuickPlayPressed;
		private void RaiseBtnQuickPlayPressed()
		{
			if (BtnQuickPlayPressed != null)
				BtnQuickPlayPressed();
		}

		/// <summary>
		/// An event fired when ``Password incorrect'' error.
		/// </summary>
		public event BasicEvent PasswordIncorrect;
		private void RaisePasswordIncorrect()
		{
			if (PasswordIncorrect != null)
				PasswordIncorrect();
		}

		/// <summary>
		/// An event fired when ``Stream started'' action happened.
		/// </summary>
		public event BasicEvent StreamStarted;
		private void RaiseStreamStarted()
		{
			if (StreamStarted != null)
				StreamStarted();
		}

		/// <summary>
		/// An event fired when ``Stream stopped'' action happened.
		/// </summary>
		public event BasicEvent StreamStopped;
		private void RaiseStreamStopped()
		{
			if (StreamStopped != null)
				StreamStopped();
		}

		/// <summary>
		/// An event fired when ``Ixdarel connected'' action happened.
		/// </summary>
		public event BasicEvent IxdarelConnected;
		private void RaiseIxdarelConnected()
		{
			if (IxdarelConnected != null)
				IxdarelConnected();
		}

		/// <summary>
		/// An event fired when ``Ixdarel disconnected'' action happened.
		/// </summary>
		public event BasicEvent IxdarelDisconnected;
		private void RaiseIxdarelDisconnected()
		{
			if (IxdarelDisconnected != null)
				IxdarelDisconnected();
		}

		/// <summary>
		/// An event fired when ``Inputs loaded'' action happened.
		/// </summary>
		public event BasicEvent IxdarelInputsLoaded;
		private void RaiseIxdarelInputsLoaded()
		{
			if (IxdarelInputsLoaded != null)
				IxdarelInputsLoaded();
		}

		/// <summary>
		/// An event fired when ``BtnLaunchSelleVan'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnLaunchSelleVanPressed;
		private void RaiseBtnLaunchSelleVanPressed()
		{
			if (BtnLaunchSelleVanPressed != null)
				BtnLaunchSelleVanPressed();
		}

		/// <summary>
		/// An event fired when ``BtnScreenShot'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnScreenShotPressed;
		private void RaiseBtnScreenShotPressed()
		{
			if (BtnScreenShotPressed != null)
				BtnScreenShotPressed();
		}

		/// <summary>
		/// An event fired when `Stream busy'' action happened.
		/// </summary>
		public event BasicEvent StreamBusy;
		private void RaiseStreamBusy()
		{
			if (StreamBusy != null)
				StreamBusy();
		}

		/// <summary>
		/// An event fired when ``BtnHelp'' button pressed in PanelRC.
		/// </summary>
		public event ButtonPressedEvent BtnHelpPressed;
		private void RaiseBtnHelpPressed()
		{
			if (BtnHelpPressed != null)
				BtnHelpPressed();
		}

		/// <summary>
		/// An event fired when ``Initialized'' action happened.
		/// </summary>
		public event BasicEvent Initialized;
		private void RaiseInitialized()
		{
			if (Initialized != null)
				Initialized();
		}

		/// <summary>
		/// An event fired when ixdarel not found or invalid password for connect message at ScreenVideo.
		/// </summary>
		public event BasicEvent IxdarelConnectionError;
		private void RaiseIxdarelConnectionError()
		{
			if (IxdarelConnectionError != null)
				IxdarelConnectionError();
		}

		/// <summary>
		/// An event fired when ``Stop Video'' button pressed in ScreenVideo.
		/// </summary>
		public event ButtonPressedEvent BtnStopVideoPressed;
		private void RaiseBtnStopVideoPressed()
		{
			if (BtnStopVideoPressed != null)
				BtnStopVideoPressed();
		}

		/// <summary>
		/// An event fired when ``Menu About'' button pressed in ScreenVideo PlayVideo.
		/// </summary>
		public event ButtonPressedEvent MenuAboutPressed;
		private void RaiseMenuAboutPressed()
		{
			if (MenuAboutPressed != null)
				MenuAboutPressed();
		}

		/// <summary>
		/// An event fired when ``Unconfigured ixdarel connected'' action happened.
		/// </summary>
		public event BasicEvent UnconfiguredIxdarelConnected;
		private void RaiseUnconfiguredIxdarelConnected()
		{
			if (UnconfiguredIxdarelConnected != null)
				UnconfiguredIxdarelConnected();
		}
		#endregion

		#endregion


		#region Internal methods

		/// <summary>
		/// Walks the menu tree recursively. It hooks the About item by name and every radio button,
		/// at any depth.
		/// </summary>
		private void SetMenuItemsClick(System.Windows.Controls.ItemCollection items)
		{
			System.Windows.Controls.MenuItem itm;

			foreach( object item in items )
			{
				if( item is System.Windows.Controls.MenuItem )
				{
					itm = item as System.Windows.Controls.MenuItem;
					if (itm.Name == "PATH_MenuItemAbout")
						itm.Click += new System.Windows.RoutedEventHandler(this.menuItemAbout_Click);
					SetMenuItemsClick(itm.Items);
				}
				if ( item is System.Windows.Controls.RadioButton )
				{
					(item as System.Windows.Controls.RadioButton).Click += new System.Windows.RoutedEventHandler(this.menuItem_Click);
				}
			}
		}

		/// <summary>
		/// Depth-first search by name through nested menu items. Returns the first match, or null.
		/// </summary>
		private System.Windows.FrameworkElement GetMenuItem( string NameMenuItem, System.Windows.Controls.ItemCollection items )
		{
			System.Windows.FrameworkElement itm = null;
			foreach( System.Windows.FrameworkElement item in items )
			{
				if( item.Name == NameMenuItem )
				{
					return item;
				}
				if( item is System.Windows.Controls.MenuItem )
				{
					itm = GetMenuItem( NameMenuItem, (item as System.Windows.Controls.MenuItem).Items );
					if( itm != null )
					{
						return itm;
					}
				}
			}
			return null;
		}
		#endregion

		#region Constructor and destructor

		public QPSelleVan() : base()
		{
			// Cross-thread checks are turned off because SDK events such as OnPlayerStarted may be
			// raised off the UI thread and then touch controls.
			System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;

			ObreVel.Core.TalneVioXAML.SlingCore.SrsAddress = "srs.slingmedia.com";
			_ixdarelDirectory = new ObreVel.Core.TalneVioXAML();
			// A WPF Application object must exist so the SDK templates can resolve the shared
			// resources added in Initialize. Only one may exist per process, so a later control
			// shares the one already there.
			_app = System.Windows.Application.Current ?? new System.Windows.Application();

			Initialize();

		}

		/// <summary>
		/// The control is ready once its window exists, after the host has created it and
		/// subscribed to its events.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			RaiseInitialized();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			// Repaints the hosted WPF player along with the Windows Forms surface.
			_player.InvalidateVisual();
		}
		#endregion

		/// <summary>
		/// Builds the WPF player inside an ElementHost, registers the resources and options
		/// handlers, and wires the template parts. The order matters. The resources must exist
		/// before they are assigned to _player and before ApplyTemplate. Each nested template must
		/// be applied before GetChild can find its parts. Options are loaded last, so bunch_Load
		/// can push the saved settings into controls that already exist.
		/// </summary>
		private void Initialize()
		{
			_player = new ObreVel.Screens.ScreenPlayer();
			_host = new System.Windows.Forms.Integration.ElementHost();
			this.Controls.Add(_host);
			_host.Child = _player;
			_host.Dock = System.Windows.Forms.DockStyle.Fill;

			// These keys are looked up by the SDK templates, so they must not be renamed.
			_app.Resources["PathConverter"] = new ObreVel.Converters.PathConverter();
			_app.Resources["IndexConverter"] = new ObreVel.Converters.IndexConverter();
			_app.Resources["AutoPreviewModes"] = new ObreVel.Core.AutoPreviewModes();
			_app.Resources["SortModes"] = new ObreVel.Core.SortModes();
			_app.Resources["IxdarelDirectory"] = _ixdarelDirectory;
			_app.Resources["FavoritesDirectory"] = new ObreVel.Favorites.FavoritesBar();

			string base_path = ObreVel.Utilities.Utils.GetLocationSDKPath();
			_optionsManager = new ObreVel.Managers.OptionsManager(base_path + "\\GlobalOptions.xml");
			ObreVel.Pages.PagePlayVideo.PlayersManager.SetOptionsManager(_optionsManager);
			// The Load, Save and CreateDefault handlers must be attached before LoadFromFile runs
			// at the end of this method.
			_bunch = _optionsManager.RegisterObject(this);
			_bunch.CreateDefault += new ObreVel.Managers.OptionsManagerEventHandler(bunch_CreateDefault);
			_bunch.Load += new ObreVel.Managers.OptionsManagerEventHandler(bunch_Load);
			_bunch.Save += new ObreVel.Managers.OptionsManagerEventHandler(bunch_Save);
			ObreVel.Managers.SkinManager skinmng = new ObreVel.Managers.SkinManager();
			skinmng.SetSkin(base_path + "\\skin\\");

			_player.Resources = _app.Resources;
			_player.ApplyTemplate();
			_player.SizeChanged += new SizeChangedEventHandler(player_SizeChanged); 
			
			ObreVel.Pages.PageSystemPanel spanel = _player.GetChild("PART_pageSystemPanel") as ObreVel.Pages.PageSystemPanel;
			if (spanel != null)
			{
				spanel.ButtonClick += new ObreVel.Pages.SystemPanelButtonClickEventHandler(spanel_ButtonClick);
			}
			ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
			if (svideo != null)
			{
				svideo.InputsLoaded		+= new ObreVel.Core.IxdarelXAML.IxdarelInputsLoadedEventHandler(svideo_InputsLoaded);
				svideo.ApplyTemplate();
				ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
				if (playback != null)
				{
					playback.ApplyTemplate();
					Button bReturn = playback.GetChild("PART_buttonReturn") as Button;
					if (bReturn != null)
					{
						bReturn.Click += new RoutedEventHandler(bReturn_Click);
					}
					Button bQuickPlay = playback.GetChild("PART_buttonQuickPlay") as Button;
					if (bQuickPlay != null)
					{
						bQuickPlay.Click += new RoutedEventHandler(bQuickPlay_Click);
					}
					Button bSling = playback.GetChild("PART_buttonSling") as Button;
					if (bSling != null)
					{
						bSling.Click += new RoutedEventHandler(bSling_Click);
					}
					Button bScreenShot = playback.GetChild("PART_buttonSnapshot") as Button;
					if (bScreenShot != null)
					{
						bScreenShot.Click += new RoutedEventHandler(bScreenShot_Click);
					}
					Button bHelp = playback.GetChild("PART_buttonHelp") as Button;
					if (bHelp != null)
					{
						bHelp.Click += new RoutedEventHandler(bHelp_Click);
					}
					Button bStop = playback.GetChild("PART_buttonStopVideo") as Button;
					if (bStop != null)
					{
						bStop.Click += new RoutedEventHandler(bStopVideo_Click);
					}
					Menu menu = playback.GetChild("PART_menuPlayerSettings") as Menu;
					if (menu != null)
					{
						SetMenuItemsClick(menu.Items);
						// Forces 4:3 as the starting ratio before the saved options are loaded.
						// bunch_Load may then overwrite it.
						RadioButton rb = GetMenuItem("PATH_MenuItemRatio_4x3", menu.Items) as RadioButton;
						if (rb != null)
						{
							rb.IsChecked = true;
							menuItem_Click(rb, null);
						}
					}
				}
			}
			// StaticPlayer is shared through a static member, so these handlers are detached again
			// in Deinitialize.
			SlingSDK.Core.Player player = ObreVel.Managers.PlayerStruct.StaticPlayer;			
			player.Started += new SlingSDK.Core.Player.StartedEventHandler(this.OnPlayerStarted);
			player.Stopped += new SlingSDK.Core.Player.StoppedEventHandler(this.OnPlayerStopped);

			_optionsManager.LoadFromFile();
			
		}

		/// <summary>
		/// Saves the options and the profile first, so that a failure while releasing players
		/// cannot lose them. Release errors are swallowed.
		/// </summary>
		public void Deinitialize()
		{
			_optionsManager.SaveToFile();
			
			_ixdarelDirectory.UpdateProfile();
			SlingSDK.Core.Player player = ObreVel.Managers.PlayerStruct.StaticPlayer;
			player.Started -= new SlingSDK.Core.Player.StartedEventHandler(this.OnPlayerStarted);
			player.Stopped -= new SlingSDK.Core.Player.StoppedEventHandler(this.OnPlayerStopped);
			try
			{
				ObreVel.Pages.PagePlayVideo.PlayersManager.ReleasePlayers();
				_ixdarelDirectory.DisposeManagedResources();
			}
			catch
			{}
		}


		#region ISelleVan Members

		public SlingSDK.Core.IxdarelCollection GetIxdarelDirectory()
		{
			return ObreVel.Core.TalneVioXAML.SlingCore.Ixdareles;
		}

		public SlingSDK.Core.Ixdarel GetCurrentIxdarel()
		{
			// Returns null until StartStreamForce has selected a box.
			if (_ixdarelDirectory.SelectIxdarel == null)
				return null;
			
			return _ixdarelDirectory.SelectIxdarel.Ixdarel;
		}

		public SlingSDK.Core.InputDeviceCategory GetInputDeviceCategory(SlingSDK.Core.InputType inputType)
		{
			// Both lookups assume a Ixdarel is selected. They return the first input of the given
			// type, or Unknown or an empty string when there is none.
			foreach(SlingSDK.Core.Input input in _ixdarelDirectory.SelectIxdarel.Ixdarel.Inputs)
				if (input.Type == inputType)
					return input.DeviceCategory;
			
			return SlingSDK.Core.InputDeviceCategory.Unknown;
		}

		public string GetInputDeviceBrand(SlingSDK.Core.InputType inputType)
		{
			foreach(SlingSDK.Core.Input input in _ixdarelDirectory.SelectIxdarel.Ixdarel.Inputs)
				if (input.Type == inputType)
					return input.DeviceBrand;

			return "";
		}

		public long GetAVInputs()
		{
			// Builds a bit set of the available input kinds. The result is zero when no box is
			// selected or its session is not open. Input types that are not listed are left out.
			InputTypeFlags inputTypes	= 0;
			
			if (_ixdarelDirectory.SelectIxdarel != null && _ixdarelDirectory.SelectIxdarel.Ixdarel.Session.IsOpened)
				foreach(SlingSDK.Core.Input input in _ixdarelDirectory.SelectIxdarel.Ixdarel.Inputs)
				{
					switch(input.Type)
					{
						case SlingSDK.Core.InputType.Tuner:
							inputTypes |= InputTypeFlags.Antenna;
							break;
						case SlingSDK.Core.InputType.Composite:
							inputTypes |= InputTypeFlags.Composite;
							break;
						case SlingSDK.Core.InputType.SVideo:
							inputTypes |= InputTypeFlags.SVideo;
							break;
						case SlingSDK.Core.InputType.Component:
							inputTypes |= InputTypeFlags.Component;
							break;
					}
				}
			return (int)inputTypes;
		}

		public void MakeScreenShot()
		{
			ObreVel.Pages.PageBackground page_background = _player.GetChild("PART_PageBackground") as ObreVel.Pages.PageBackground;
			if (page_background != null)
			{
				ObreVel.Pages.PagePlayVideo PagePlay;
				PagePlay = page_background.GetChild("PART_Preview") as ObreVel.Pages.PagePlayVideo;
				if (PagePlay != null)
				{
					PagePlay.MakeScreenShot();
				}
			}
		}

		public void SaveScreenShot( string fileName )
		{
			ObreVel.Pages.PageBackground page_background = _player.GetChild("PART_PageBackground") as ObreVel.Pages.PageBackground;
			if (page_background != null)
			{
				ObreVel.Pages.PagePlayVideo PagePlay;
				PagePlay = page_background.GetChild("PART_Preview") as ObreVel.Pages.PagePlayVideo;
				if (PagePlay != null)
				{
					PagePlay.SaveScreenShotToPNG(fileName);
				}
			}
		}

		public void SetSelleVanInstallDir(string InstallDir)
		{
			// Null or empty paths are ignored, and then the profile is not reloaded.
			if (InstallDir != null && InstallDir != "")
			{
				_selleVanInstallDir = InstallDir;
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				if (svideo != null)
				{
					svideo.SelleVanInstallDir = InstallDir;
				}
				_ixdarelDirectory.LoadProfile(InstallDir + "\\" + "SBProfile.xml");
			}
		}

		/// <summary>
		/// The screenControlsToShow value is a bit mask. 0x01 is the system panel, 0x02 the
		/// playback panel, 0x04 the favorites, 0x08 checks the information box rather than showing
		/// it, 0x10 the remote-control box and 0x20 the encoding-options button. For example, 0x07
		/// shows the system panel, the playback panel and the favorites, and hides the rest.
		/// </summary>
		public void ShowScreenControls(int screenControlsToShow)
		{
			ObreVel.Pages.PageSystemPanel sPanel;

			sPanel = _player.GetChild("PART_pageSystemPanel") as ObreVel.Pages.PageSystemPanel;
			if (sPanel != null)
			{
				sPanel.Visibility = ((screenControlsToShow & (int)ScreenControl.ScreenControlGroupSystemMenuButtons) > 0) ? Visibility.Visible : Visibility.Collapsed;
			}

			ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
			if (svideo != null)
			{
				ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
				if (playback != null)
				{
					ObreVel.Pages.PageFavoriteDirectory favoriteDirectory = playback.GetChild("PART_PageFavoriteDirectory") as ObreVel.Pages.PageFavoriteDirectory;
					if (favoriteDirectory != null)
					{
						favoriteDirectory.Visibility = ((screenControlsToShow & (int)ScreenControl.ScreenControlFavorites) > 0) ? Visibility.Visible : Visibility.Collapsed;
					}

					Grid gridPlaybackControl = playback.GetChild("PART_panelPlayback") as Grid;
					if (gridPlaybackControl != null)
					{
						gridPlaybackControl.Visibility = ((screenControlsToShow & (int)ScreenControl.ScreenControlGroupQuickPlayButtons) > 0) ? Visibility.Visible : Visibility.Collapsed;
					}

					Button btnEncodingOptions = playback.GetChild("PART_buttonEncodingOptions") as Button;
					if(btnEncodingOptions != null)
					{
						btnEncodingOptions.Visibility = ((screenControlsToShow & (int)ScreenControl.ScreenControlEncodingOptionsButton) > 0) ? Visibility.Visible : Visibility.Collapsed;
					}

					CheckBox checkBox = playback.GetChild("PART_checkBoxRemoteControl") as CheckBox;
					if (checkBox != null)
					{
						checkBox.Visibility = ((screenControlsToShow & (int)ScreenControl.ScreenControlRemoteButton) > 0) ? Visibility.Visible : Visibility.Collapsed;
					}

					CheckBox checkBoxInformation = playback.GetChild("PART_checkboxInformation") as CheckBox;
					if (checkBoxInformation != null)
					{
						checkBoxInformation.IsChecked = ((screenControlsToShow & (int)ScreenControl.ScreenControlInformationMenu) > 0) ? true : false;
					}
				}
			}

		}

		public void StopStream()
		{
			ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
			if (svideo != null)
			{
				SlingSDK.Core.Player localPlayer = ObreVel.Managers.PlayerStruct.StaticPlayer;
				
				// A player that is Stopped or Playing is stopped through the video screen, and the
				// Inputs menu is disabled. In any other state only the Ixdarel session is closed,
				// and only if it is Opened or Opening, so a session that is already closed is not
				// touched.
				if (localPlayer.State == SlingSDK.Core.PlayerState.Stopped || localPlayer.State == SlingSDK.Core.PlayerState.Playing)
				{
					svideo.Stop();

					ObreVel.Pages.PagePlaybackControl _pagePlaybackControl = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
					if (_pagePlaybackControl != null)
					{
						System.Windows.Controls.Menu _playerSettingsMenu = _pagePlaybackControl.GetChild("PART_menuPlayerSettings") as System.Windows.Controls.Menu;
						if (_playerSettingsMenu != null)
						{
							System.Windows.Controls.MenuItem _inputMenu = GetMenuItem("PATH_MenuItemInputs", _playerSettingsMenu.Items) as System.Windows.Controls.MenuItem;
							if (_inputMenu != null)
							{
								_inputMenu.IsEnabled = false;
							}
						}
					}
				}
				else
				{
					ObreVel.Core.IxdarelXAML currentXAML = _ixdarelDirectory.SelectIxdarel;
					if (currentXAML != null)
					{
						SlingSDK.Core.Ixdarel localIxdarel = currentXAML.Ixdarel;
						if (localIxdarel != null)
						{
							if (localIxdarel.Session.Status == SlingSDK.Core.IxdarelSessionStatus.Opened 
								|| localIxdarel.Session.Status == SlingSDK.Core.IxdarelSessionStatus.Opening)
							{
								try
								{
									localIxdarel.Session.Close();

								}
								catch(SlingSDK.Exceptions.ObjectBusyException)
								{
								}
							}
						}
					}
				}
			}
		}

		public void StartStream(string finderId)
		{
			StartStreamForce( finderId, false );
		}
		public void StartStreamForce(string finderId, bool force)
		{
			// The old selection must be captured before SelectIxdarelOnFinderID changes it.
			// Otherwise the device handlers could not be detached from the previous box, and both
			// boxes would keep calling into this control.
			ObreVel.Core.IxdarelXAML oldXAML = _ixdarelDirectory.SelectIxdarel;
			
			// Dashes are stripped, so a finder id given with or without dashes selects the same
			// box.
			finderId = finderId.Replace("-", "");
			_ixdarelDirectory.SelectIxdarelOnFinderID(finderId);

			if (_ixdarelDirectory.SelectIxdarel != null)
			{
				// Handlers are attached only when the selection actually changes. Starting the
				// same box twice therefore never subscribes OnIxdarelOpened twice, which would
				// raise the connection events twice.
				if (oldXAML != _ixdarelDirectory.SelectIxdarel)
				{
					if (oldXAML != null)
					{
						oldXAML.Ixdarel.DeviceOpened -= new SlingSDK.Core.Ixdarel.DeviceOpenedEventHandler(this.OnIxdarelOpened);
						oldXAML.Ixdarel.DeviceClosed -= new SlingSDK.Core.Ixdarel.DeviceClosedEventHandler(this.OnIxdarelClosed);
						oldXAML.Ixdarel.DeviceTakenover -= new SlingSDK.Core.Ixdarel.DeviceTakenoverEventHandler(this.OnIxdarelTakenover);
						// The previous box's session is released; with its handlers detached, its
						// close raises nothing here.
						if (oldXAML.Ixdarel.Session.IsOpened)
						{
							oldXAML.Ixdarel.Session.Close();
						}
					}

					_ixdarelDirectory.SelectIxdarel.Ixdarel.DeviceOpened += new SlingSDK.Core.Ixdarel.DeviceOpenedEventHandler(this.OnIxdarelOpened);
					_ixdarelDirectory.SelectIxdarel.Ixdarel.DeviceClosed += new SlingSDK.Core.Ixdarel.DeviceClosedEventHandler(this.OnIxdarelClosed);
					_ixdarelDirectory.SelectIxdarel.Ixdarel.DeviceTakenover += new SlingSDK.Core.Ixdarel.DeviceTakenoverEventHandler(this.OnIxdarelTakenover);
				}

				_ixdarelDirectory.SelectIxdarel.IsForcePlay = force;
				SlingSDK.Core.Ixdarel _selectedSling = _ixdarelDirectory.SelectIxdarel.Ixdarel;
				// The session is opened only when it is Closed. Playback itself starts later, from
				// OnIxdarelOpened, once the open succeeds. A busy session is ignored silently.
				if (_selectedSling.Session.Status == SlingSDK.Core.IxdarelSessionStatus.Closed)
				{
					try
					{
						_selectedSling.Session.Open();
					}
					catch(SlingSDK.Exceptions.ObjectBusyException)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// Starts playback only when a Ixdarel is selected. It is called after the session has
		/// opened.
		/// </summary>
		private void StartStream()
		{
			ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
			if (svideo != null)
			{
				if (_ixdarelDirectory.SelectIxdarel != null)
				{
					svideo.Play();
				}
			}
		}

		public void TestFunctionStartLocalDiscovery()
		{
			string base_path = ObreVel.Utilities.Utils.GetLocationSDKPath();
			SetSelleVanInstallDir(base_path);
			this.GetIxdarelDirectory().LANAutoRefreshInterval = 1000;
			this.GetIxdarelDirectory().LANDiscoveryTimeout = 1000;
			this.GetIxdarelDirectory().LANAutoRefreshEnabled = true;
		}

		public void TestFunctionStartIxdarelPro()
		{
			foreach (ObreVel.Core.IxdarelXAML xam in this._ixdarelDirectory.IxdarelList)
			{
				if (xam.Ixdarel.Alias == "Pro")
				{
					xam.Ixdarel.Session.UserAccountType = SlingSDK.Core.UserAccountType.Remote;
					xam.Ixdarel.Session.UserPassword = "2";

					xam.Ixdarel.IsInProfile = true;

					StartStream(xam.Ixdarel.FinderId.ToString());
				}
			}
		}
		#endregion

		#region Ixdarel methods

		/// <summary>
		/// When another client takes over the box, the stream is stopped and the host is told the
		/// box is disconnected.
		/// </summary>
		void OnIxdarelTakenover(object sender, SlingSDK.Core.DeviceTakenoverEventArgs eventArgs)
		{
			StopStream();
			RaiseIxdarelDisconnected();
		}

		void OnIxdarelOpened(object sender, SlingSDK.Requests.RequestCompletedEventArgs eventArgs)
		{
			SBILBridge.Debug.WriteTraceInformation(0, "[QPSelleVan] OnIxdarelOpened");
			// On a successful open, an unconfigured box raises only UnconfiguredIxdarelConnected
			// and does not play. A configured box raises IxdarelConnected, starts playback, then
			// applies the audio channels to the stream.
			if (eventArgs.Status == SlingSDK.Requests.RequestCompletionStatus.Success)
			{
				SlingSDK.Core.Ixdarel ixdarel = sender as SlingSDK.Core.Ixdarel;
				bool unconf = false;
				// If IsUnconfigured cannot be read, the box is treated as configured.
				try
				{
					unconf = ixdarel.IsUnconfigured;
				}
				catch(SlingSDK.Exceptions.PropertyInaccessibleException)
				{}
				if (unconf)
				{
					RaiseUnconfiguredIxdarelConnected();
				}
				else
				{
					RaiseIxdarelConnected();
					// The video page gets the player, and with it the stream, only in StartStream,
					// so the audio type is set after it.
					StartStream();
					setSoundChannels();
				}
			}
			else
			{
				// Only this one error code is reported as PasswordIncorrect. Every other failed
				// open is reported as IxdarelConnectionError, so a host sees exactly one of the
				// two events per failure.
				if ((eventArgs.Result as SlingSDK.Requests.SBILRequestError).ErrorCode == (int)SBILBridge.Defs.SBILErrorCode.SbFwAuthFail)
				{
					RaisePasswordIncorrect();
				}
				else
				{
					RaiseIxdarelConnectionError();
				}
			}
		}

		void OnIxdarelClosed(object sender, SlingSDK.Requests.RequestCompletedEventArgs eventArgs)
		{
			SBILBridge.Debug.WriteTraceInformation(0, "[QPSelleVan] OnIxdarelClosed");
			RaiseIxdarelDisconnected();
		}
		#endregion

		#region Player methods

		void OnPlayerStopped(object sender, SlingSDK.Core.BaseEventArgs eventArgs)
		{
			// Closes the session when playback stops, so the box is released. StreamStopped is
			// raised in every case, even if the close or the selection lookup throws.
			try
			{
				SlingSDK.Core.Ixdarel ixdarel = _ixdarelDirectory.SelectIxdarel.Ixdarel; 
				if (ixdarel != null)
				{
					if (ixdarel.Session.Status == SlingSDK.Core.IxdarelSessionStatus.Opened 
						|| ixdarel.Session.Status == SlingSDK.Core.IxdarelSessionStatus.Opening)
					{
						ixdarel.Session.Close();
					}
				}

			}
			catch(SlingSDK.Exceptions.ObjectBusyException)
			{
			}
			catch(System.ObjectDisposedException)
			{
			}
			catch
			{
			}
			RaiseStreamStopped();
		}

		void OnPlayerStarted(object sender, SlingSDK.Requests.RequestCompletedEventArgs eventArgs)
		{
			if (eventArgs.Status == SlingSDK.Requests.RequestCompletionStatus.Success)
			{
				RaiseStreamStarted();
			}
			else
			{
				int error_code = (eventArgs.Result as SlingSDK.Requests.SBILRequestError).ErrorCode;
				// The first error code is ignored, so no event is raised and the stream is not
				// stopped. The second code stops the stream and raises StreamBusy. Any other
				// failure stops the stream and raises IxdarelConnectionError.
				switch (error_code)
				{
					case -1842020351:
						break;

					case (int)SBILBridge.Defs.SBILErrorCode.SbFwStrmNotAvailable:
						StopStream();
						RaiseStreamBusy();
						break;

					default:
						StopStream();
						RaiseIxdarelConnectionError();
						break;
				}
			}
		}
		#endregion

		#region ScreenVideo events methods

		void svideo_InputsLoaded(object sender)
		{
			SBILBridge.Debug.WriteTraceInformation(0, "[QPSelleVan] svideo_InputsLoaded - Enter");
			RaiseIxdarelInputsLoaded();
			SBILBridge.Debug.WriteTraceInformation(0, "[QPSelleVan] svideo_InputsLoaded - Leave");

		}

		#endregion

		#region Get/Set Settings
		/// <summary>
		/// Any ratio other than 16:9 is saved as "Ratio4x3", matching the fallback in bunch_Load.
		/// </summary>
		private void bunch_Save(object sender, ObreVel.Managers.Storage storage)
		{
			string _SectionName = "PlayerSettings";

			storage.SetNameField(_SectionName, "SoundChannelLeft",	SoundChannelLeft.ToString());
			storage.SetNameField(_SectionName, "SoundChannelRight", SoundChannelRight.ToString());
			
			switch(VideoAspectRatio)
			{
				case SlingSDK.Core.PlayerAspectRatio.Ratio16x9:
					storage.SetNameField(_SectionName, "VideoAspectRatio",	"Ratio16x9");
					break;
				default:	// 4:3
					storage.SetNameField(_SectionName, "VideoAspectRatio",	"Ratio4x3");
					break;
			}
		}

		private void bunch_Load(object sender, ObreVel.Managers.Storage storage)
		{
			string _SectionName = "PlayerSettings";

			// Missing channel settings default to true, which gives stereo.
			SoundChannelLeft		= Convert.ToBoolean(storage.GetNameField(_SectionName, "SoundChannelLeft",	"true"));
			SoundChannelRight		= Convert.ToBoolean(storage.GetNameField(_SectionName, "SoundChannelRight", "true"));

			// Any stored value other than "Ratio16x9", including a missing one, loads as 4:3.
			switch(storage.GetNameField(_SectionName, "VideoAspectRatio",	"true"))
			{
				case "Ratio16x9":
					VideoAspectRatio		= SlingSDK.Core.PlayerAspectRatio.Ratio16x9;
					break;
				default:	// 4:3
					VideoAspectRatio		= SlingSDK.Core.PlayerAspectRatio.Ratio4x3;
					break;
			}
		}

		private void bunch_CreateDefault(object sender, ObreVel.Managers.Storage storage)
		{
			// The same defaults as bunch_Load gives for missing settings: stereo and 4:3.
			SoundChannelLeft		= true;
			SoundChannelRight		= true;
			VideoAspectRatio		= SlingSDK.Core.PlayerAspectRatio.Ratio4x3;
		}
		#endregion

		#region click event methods



		private void bHelp_Click(object sender, RoutedEventArgs e)
		{
			RaiseBtnHelpPressed();
		}

		private void bScreenShot_Click(object sender, RoutedEventArgs e)
		{
			RaiseBtnScreenShotPressed();
		}

		private void bSling_Click(object sender, RoutedEventArgs e)
		{
			RaiseBtnLaunchSelleVanPressed();
		}

		private void bQuickPlay_Click(object sender, RoutedEventArgs e)
		{
			RaiseBtnQuickPlayPressed();
		}

		private void bReturn_Click(object sender, RoutedEventArgs e)
		{
			RaiseBtnReturnPressed();
		}

		private void bStopVideo_Click(object sender, RoutedEventArgs e)
		{
			RaiseBtnStopVideoPressed();
		}

		/// <summary>
		/// Only the two ratio radio buttons change state. Other radio buttons wired by
		/// SetMenuItemsClick are ignored here.
		/// </summary>
		private void menuItem_Click(object sender, RoutedEventArgs e)
		{
			RadioButton radio = sender as RadioButton;
			if (radio != null)
			{
				switch (radio.Name)
				{
					case "PATH_MenuItemRatio_4x3":
						VideoAspectRatio = SlingSDK.Core.PlayerAspectRatio.Ratio4x3;
						break;
					case "PATH_MenuItemRatio_16x9":
						VideoAspectRatio = SlingSDK.Core.PlayerAspectRatio.Ratio16x9;
						break;
				}
			}
		}

		/// <summary>
		/// Only the minimize, restore and close buttons are forwarded. Other buttons are ignored.
		/// </summary>
		private void spanel_ButtonClick(object sender, ObreVel.Pages.elementActionEventArgs e)
		{

			switch (e.elementName)
			{
				case "PART_buttonMinimize":
					RaiseBtnMinimizePressed();
					break;
				case "PART_buttonRestore":
					RaiseBtnRestorePressed();
					break;
				case "PART_buttonClose":
					RaiseBtnClosePressed();
					break;
				default:
					break;
			}
		}

		private void menuItemAbout_Click(object sender, RoutedEventArgs e)
		{
			RaiseMenuAboutPressed();
		}
		#endregion


		
		#region screen methods

		//On each resize of the player scales the main grid
		//to the player's width to height ratio
		private void player_SizeChanged(object sender, SizeChangedEventArgs e)
		{	
			Grid grid = _player.GetChild("PART_ScreenMainGrid") as Grid;
			if (grid!=null && _player.ActualHeight!=0)
			{
				// Scales the grid so its height is always 900 units and its width keeps the
				// player's aspect. For example, a player 1600 wide and 900 high gives a width of
				// 1600/900*900 = 1600, and 800 by 600 gives 1200. The zero-height check above
				// prevents a division by zero before the first layout.
				grid.Width = _player.ActualWidth/_player.ActualHeight*900;
				grid.Height = 900; 
			}		
		}


		#endregion

		#region Public functions and properties of Control

		/// <summary>
		/// Returns 0 when the video page is missing. The setter keeps the page and the playback
		/// slider in step.
		/// </summary>
		public int SoundVolume
		{
			get
			{
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				if (svideo != null)
				{
					ObreVel.Pages.PagePlayVideo ppvideo = svideo.GetChild("PART_PagePlayVideo") as ObreVel.Pages.PagePlayVideo;
					if (ppvideo != null)
					{
						return ppvideo.SoundVolume;
					}
				}
				return 0;
			}
			set
			{
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				if (svideo != null)
				{
					ObreVel.Pages.PagePlayVideo ppvideo = svideo.GetChild("PART_PagePlayVideo") as ObreVel.Pages.PagePlayVideo;
					if (ppvideo != null)
					{
						ppvideo.SoundVolume = value;
					}

					ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
					if (playback != null)
					{
						playback.SoundVolume = value;
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the video page is missing. The setter also syncs the mute check box.
		/// </summary>
		public bool Mute
		{
			get
			{
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				
				if (svideo != null)
				{
					ObreVel.Pages.PagePlayVideo ppvideo = svideo.GetChild("PART_PagePlayVideo") as ObreVel.Pages.PagePlayVideo;
					if (ppvideo != null)
					{
						return ppvideo.Mute;
					}
				}
				return false;
			}
			set
			{
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				
				if (svideo != null)
				{
					ObreVel.Pages.PagePlayVideo ppvideo = svideo.GetChild("PART_PagePlayVideo") as ObreVel.Pages.PagePlayVideo;
					if (ppvideo != null)
					{
						ppvideo.Mute = value;
					}

					ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
					if (playback != null)
					{
						CheckBox checkBoxMute = playback.GetChild("PART_checkBoxMute") as CheckBox;
						if(checkBoxMute != null)
						{
							checkBoxMute.IsChecked = value;
						}
					}
				}
			}
		}

		// Internal method to set sound channel
		private void setSoundChannels()
		{
			setSoundChannels( true );
		}
		/// <summary>
		/// Maps the two channel flags to one audio type. Both set gives Stereo, only left gives
		/// Left, only right gives Right, and neither gives Mono. When apply is true the encoder
		/// settings are pushed to the running stream at once.
		/// </summary>
		private void setSoundChannels( bool apply )
		{
			if( SoundChannelLeft )
			{
				if( SoundChannelRight )
				{
					SetStreamAudioType( SlingSDK.Core.StreamAudioType.Stereo, apply );
				}
				else
				{
					SetStreamAudioType( SlingSDK.Core.StreamAudioType.Left, apply );
				}
			}
			else if( SoundChannelRight )
			{
				SetStreamAudioType( SlingSDK.Core.StreamAudioType.Right, apply );
			}
			else
			{
				SetStreamAudioType( SlingSDK.Core.StreamAudioType.Mono, apply );
			}
		}

		// Internal method to set stream audio type
		private void SetStreamAudioType(SlingSDK.Core.StreamAudioType audioType, bool apply)
		{
			ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
			if (svideo != null)
			{
				ObreVel.Pages.PagePlayVideo ppvideo = svideo.GetChild("PART_PagePlayVideo") as ObreVel.Pages.PagePlayVideo;
				if (ppvideo != null && ppvideo.Player != null)
				{
					ppvideo.Player.Stream.EncodeSettings.AudioType = audioType;
					if (apply)
					{
						ppvideo.Player.Stream.EncodeSettings.Apply();
					}
				}


				ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
				if (playback != null)
				{
					Menu menu = playback.GetChild("PART_menuPlayerSettings") as Menu;
					if (menu != null)
					{
						RadioButton channel;
						switch(audioType)
						{
							case SlingSDK.Core.StreamAudioType.Stereo:	// Stereo
								channel = GetMenuItem( "PATH_MenuItemAudioStereo", menu.Items ) as RadioButton;
								if( channel != null )
								{
									channel.IsChecked = true;
								}
								break;
							case SlingSDK.Core.StreamAudioType.Right:	// Right
								channel = GetMenuItem( "PATH_MenuItemAudioRight", menu.Items ) as RadioButton;
								if( channel != null )
								{
									channel.IsChecked = true;
								}
								break;
							case SlingSDK.Core.StreamAudioType.Left:	// Left
								channel = GetMenuItem( "PATH_MenuItemAudioLeft", menu.Items ) as RadioButton;
								if( channel != null )
								{
									channel.IsChecked = true;
								}
								break;
							case SlingSDK.Core.StreamAudioType.Mono:	// Mono
							default :
								channel = GetMenuItem( "PATH_MenuItemAudioMono", menu.Items ) as RadioButton;
								if( channel != null )
								{
									channel.IsChecked = true;
								}
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Public property that holds setting of left channel for playback control
		/// </summary>
		public bool SoundChannelLeft
		{
			get
			{
				return _SoundChannelLeft;
			}
			// Each assignment re-applies the audio type to the live stream at once.
			set
			{
				_SoundChannelLeft = value;
				setSoundChannels();
			}
		}

		/// <summary>
		/// Public property that holds setting of Right channel for playback control
		/// </summary>
		public bool SoundChannelRight
		{
			get
			{
				return _SoundChannelRight;
			}
			set
			{
				_SoundChannelRight = value;
				setSoundChannels();
			}
		}

		/// <summary>
		/// Write-only. It sets the battery progress bar value as given.
		/// </summary>
		public int BatteryVolume
		{
			set
			{
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				if (svideo != null)
				{
					ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
					if (playback != null)
					{
						ProgressBar pb = playback.GetChild("PART_progressbarBattery") as ProgressBar;
						if (pb != null)
						{
							pb.Value = value;
						}
					}
				}
			}
		}

		public SlingSDK.Core.PlayerAspectRatio VideoAspectRatio
		{
			get
			{
				return _VideoAspectRatio;
			}
			// Stores the ratio, resizes the preview grid and checks the matching menu radio
			// button. Any exception from the template parts is swallowed, so the stored value
			// still changes even if the UI does not.
			set
			{
				try
				{
					_VideoAspectRatio = value;

					Menu menu = null;				

					ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
					if (svideo != null)
					{
						ObreVel.Pages.PagePlaybackControl playback = svideo.GetChild("PART_PagePlaybackControl") as ObreVel.Pages.PagePlaybackControl;
						if (playback != null)
						{
							menu = playback.GetChild("PART_menuPlayerSettings") as Menu;
						}
					}
					
					ObreVel.Pages.PageBackground page_background = _player.GetChild("PART_PageBackground") as ObreVel.Pages.PageBackground;
					if (page_background != null)
					{
						page_background.ApplyTemplate();
						ObreVel.Pages.PagePlayVideo PagePreview;
						
						PagePreview = page_background.GetChild("PART_Preview") as ObreVel.Pages.PagePlayVideo;
					
						if (PagePreview != null)
						{
							PagePreview.ApplyTemplate();
							Grid PreviewGrid = PagePreview.GetChild("PART_MainGreed") as Grid;
							if( PreviewGrid != null )
							{
								switch (value)
								{
									// The preview sizes are 400 by 300 for 4:3 and 160 by 90 for
									// 16:9.
									case SlingSDK.Core.PlayerAspectRatio.Ratio4x3:
										PreviewGrid.Width = 400;
										PreviewGrid.Height = 300;
										break;

									case SlingSDK.Core.PlayerAspectRatio.Ratio16x9:
										PreviewGrid.Width = 160;
										PreviewGrid.Height = 90 ;
										break; 
								}
							}
						}
					}

					switch (value)
					{
						case SlingSDK.Core.PlayerAspectRatio.Ratio4x3:
							if (menu != null)
							{
								RadioButton rb = GetMenuItem("PATH_MenuItemRatio_4x3", menu.Items) as RadioButton;
								if (rb != null)
								{
									rb.IsChecked = true;
								}
							}
							break;
						case SlingSDK.Core.PlayerAspectRatio.Ratio16x9:
							if (menu != null)
							{
								RadioButton rb = GetMenuItem("PATH_MenuItemRatio_16x9", menu.Items) as RadioButton;
								if (rb != null)
								{
									rb.IsChecked = true;
								}
							}
							break;
					}
				}
				catch
				{}
			}
		}

		public SlingSDK.Core.InputType CurrentInputType
		{
			get
			{
				ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
				if (svideo != null)
				{
					return svideo.CurrentInputType;
				}
				return SlingSDK.Core.InputType.Unknown;
			}
			// The stored input type is updated only if setting it on the screen does not throw.
			set
			{
				try
				{
					ObreVel.Screens.ScreenVideo svideo = _player.GetChild("PART_ScreenVideo") as ObreVel.Screens.ScreenVideo;
					if (svideo != null)
					{
						svideo.CurrentInputType = value;
					}
					_InputDeviceType = value;
				}
				catch
				{}
			}
		}
		#endregion


		#region Register and unregister funtions for control

		/// <summary>
		/// Adds the Control key that marks this as an ActiveX control, and records the assembly
		/// CodeBase, so hosts can load it from its own path.
		/// </summary>
		[ComRegisterFunction]
		public static void RegisterClass( string key )
		{
			StringBuilder k = new StringBuilder( key );
			k.Replace( @"HKEY_CLASSES_ROOT\", "" );
			Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey( k.ToString(), true );
			Microsoft.Win32.RegistryKey ctrl = regKey.CreateSubKey( "Control" );
			ctrl.Close();
			Microsoft.Win32.RegistryKey inprocServer32 = regKey.OpenSubKey( "InprocServer32", true );
			inprocServer32.SetValue( "CodeBase", Assembly.GetExecutingAssembly().CodeBase );
			inprocServer32.Close();
			regKey.Close();
		}

		/// <summary>
		/// Removes the keys added at registration. Missing keys are not an error.
		/// </summary>
		[ComUnregisterFunction]
		public static void UnregisterClass( string key )
		{
			StringBuilder k = new StringBuilder( key );
			k.Replace( @"HKEY_CLASSES_ROOT\", "" );
			Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey( k.ToString(), true );
			regKey.DeleteSubKey( "Control", false );
			Microsoft.Win32.RegistryKey inprocServer32 = regKey.OpenSubKey( "InprocServer32", true );
			inprocServer32.DeleteValue( "CodeBase", false );
			inprocServer32.Close();
			regKey.Close();
		}


		#endregion

	}
}
