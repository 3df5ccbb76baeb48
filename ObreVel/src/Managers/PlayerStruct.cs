/*
 * Connects one box to the single Player shared across the application and passes its output to the
 * video pages that show that box. Adding a page writes the encode settings for the last page's
 * quality profile, copies mute and volume from the newest page that accepts settings, and starts
 * playback if the stream is idle. Player events are handled only by the most recently constructed
 * wrapper, which turns each decoded frame into one bitmap for every page. ApplyEncodeSettings
 * commits settings to a running stream only when they change.
 */
using SBILBridge;
using ObreVel.Controls;
using ObreVel.Core;
using ObreVel.Pages;
using SlingSDK.Core;
using SlingSDK.Requests;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ObreVel.Managers
{
	public class PlayerStruct : DispatcherObject
	{
		private Ixdarel ixdarel;

		/// <summary>
		/// Shared by every wrapper and created on first use by StaticPlayer; PlayersManager resets
		/// it to null after disposal, so the next access makes a new one.
		/// </summary>
		internal static Player _player;

		/// <summary>
		/// Wrapper whose handlers are attached to the shared player; a new wrapper detaches this
		/// one's handlers before attaching its own.
		/// </summary>
		private static PlayerStruct _playerStruct;

		/// <summary>
		/// Settings last applied to the stream, compared by value with each newly matched profile
		/// so unchanged settings are not applied again.
		/// </summary>
		private StructPlayerEncodeSettingsXAML _current;

		/// <summary>
		/// Pages in the order they were added: the first supplies the box's XAML object, the last
		/// the quality profile, and the newest one that accepts settings supplies mute and volume.
		/// </summary>
		private Collection<PagePlayVideo> PagePlayers;

		private bool IsStopped;

		private BitmapSource bitmapSource;

		private Player player;

		public static Player StaticPlayer
		{
			get
			{
				if (PlayerStruct._player == null)
				{
					PlayerStruct._player = new Player();
				}
				return PlayerStruct._player;
			}
		}

		public int PagesCount
		{
			get
			{
				if (this.PagePlayers != null)
				{
					return this.PagePlayers.Count;
				}
				return 0;
			}
		}

		public PlayerStruct(Ixdarel Ixdarel)
		{
			this._current = default(StructPlayerEncodeSettingsXAML);
			this.PagePlayers = new Collection<PagePlayVideo>();
			this.ixdarel = Ixdarel;
			this.player = PlayerStruct.StaticPlayer;
			// The previous wrapper's handlers come off before this one's go on, so the shared
			// player's events are not handled by both.
			if (PlayerStruct._playerStruct != null)
			{
				this.player.Started -= new SlingSDK.Core.Player.StartedEventHandler(PlayerStruct._playerStruct.OnPlayerStarted);
				this.player.Stopped -= new SlingSDK.Core.Player.StoppedEventHandler(PlayerStruct._playerStruct.OnPlayerStopped);
				this.player.VideoFrame -= new SlingSDK.Core.Player.VideoFrameEventHandler(PlayerStruct._playerStruct.OnPlayerVideoFrame);
			}
			PlayerStruct._playerStruct = this;
			this.player.SetIxdarel(this.ixdarel);
			PlayerStruct._player.Started += new SlingSDK.Core.Player.StartedEventHandler(this.OnPlayerStarted);
			PlayerStruct._player.Stopped += new SlingSDK.Core.Player.StoppedEventHandler(this.OnPlayerStopped);
			PlayerStruct._player.VideoFrame += new SlingSDK.Core.Player.VideoFrameEventHandler(this.OnPlayerVideoFrame);
		}

		private void OnPlayerStarted(object sender, RequestCompletedEventArgs eventArgs)
		{
			Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerStarted - Enter");
			IxdarelXAML ixdarelXAML = this.GetIxdarelXAML();
			if (ixdarelXAML != null)
			{
				try
				{
					if (this.player.Stream == null)
					{
						ixdarelXAML.IsStreaming = false;
					}
					else
					{
						ixdarelXAML.IsStreaming = (this.player.Stream.State == StreamState.Running);
					}
				}
				catch
				{
				}
			}
			this.SetPlayerSettings();
			Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerStarted - Leave");
		}

		private void OnPlayerStopped(object sender, BaseEventArgs eventArgs)
		{
			Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerStopped - Enter");
			Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerStopped - Leave");
		}

		private void OnPlayerVideoFrame(object sender, VideoFrameEventArgs eventArgs)
		{
			Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerVideoFrame - Entering...");
			// Invoke runs the conversion synchronously on this wrapper's dispatcher thread at
			// render priority, so the calling thread waits until every page has the frame.
			base.Dispatcher.Invoke(DispatcherPriority.Render, new VideoFrame(delegate
			{
				try
				{
					Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerVideoFrame.Invoke");
					VideoFrameData videoFrameData = eventArgs.VideoFrameData;
					// Bgr32 uses four bytes per pixel, so a frame 320 pixels wide has a 1280-byte
					// row stride.
					int stride = videoFrameData.Width * 4;
					this.bitmapSource = BitmapSource.Create(videoFrameData.Width, videoFrameData.Height, 96.0, 96.0, PixelFormats.Bgr32, null, videoFrameData.PixelData, videoFrameData.PixelDataSize, stride);
					// Every page gets the same BitmapSource instance; any failure while building
					// or delivering it is swallowed and that frame is dropped.
					for (int i = 0; i < this.PagePlayers.Count; i++)
					{
						this.PagePlayers[i].VideoFrame(this.bitmapSource);
					}
				}
				catch
				{
				}
			}));
			Debug.WriteTraceInformation(0, "[PlayerStruct] OnPlayerVideoFrame - Leaving...");
		}

		private PagePlayVideo GetCurrentPagePlayer()
		{
			// Scans from the newest page back, skipping pages marked NotApplySettings; returns
			// null when none qualify.
			for (int i = this.PagePlayers.Count - 1; i > -1; i--)
			{
				if (!this.PagePlayers[i].NotApplySettings)
				{
					return this.PagePlayers[i];
				}
			}
			return null;
		}

		public IxdarelXAML GetIxdarelXAML()
		{
			if (this.PagePlayers.Count < 1)
			{
				return null;
			}
			return this.PagePlayers[0].Ixdarel;
		}

		private StructPlayerEncodeSettingsXAML SetEncodeSettings()
		{
			StructPlayerEncodeSettingsXAML result;
			try
			{
				PagePlayVideo pagePlayVideo = null;
				if (this.PagesCount > 0)
				{
					// The most recently added page decides the quality profile.
					pagePlayVideo = this.PagePlayers[this.PagesCount - 1];
				}
				if (pagePlayVideo != null)
				{
					if (PlayersManager.playerEncodeSettings != null)
					{
						if (this.player.Stream != null)
						{
							int i = 0;
							// The first entry whose ProfileName equals the page's QualityProfile
							// wins.
							while (i < PlayersManager.playerEncodeSettings.Length)
							{
								if (pagePlayVideo.QualityProfile == PlayersManager.playerEncodeSettings[i].ProfileName)
								{
									StructPlayerEncodeSettingsXAML structPlayerEncodeSettingsXAML = PlayersManager.playerEncodeSettings[i];
									// Recognised preset names select an SDK profile, and any other
									// name, such as the default Manual, switches to manual mode;
									// either way, frame rate, bitrate and resolution are copied
									// from the entry. Example: the default Low entry gives manual
									// mode, 5 fps, bitrate 128 and 128x96.
									this.player.Stream.EncodeSettings.ManualMode = false;
									if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "Control")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.Control;
									}
									else if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "Drama")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.Drama;
									}
									else if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "Generic")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.Generic;
									}
									else if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "Music")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.Music;
									}
									else if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "News")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.News;
									}
									else if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "Sitcom")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.Music;
									}
									else if (structPlayerEncodeSettingsXAML.ProfileNameEncodeSettings == "Sports")
									{
										this.player.Stream.EncodeSettings.Profile = StreamEncodeProfile.Sports;
									}
									else
									{
										this.player.Stream.EncodeSettings.ManualMode = true;
									}
									this.player.Stream.EncodeSettings.FrameRate = structPlayerEncodeSettingsXAML.FrameRate;
									this.player.Stream.EncodeSettings.VideoBitrate = structPlayerEncodeSettingsXAML.VideoBitrate;
									this.player.Stream.EncodeSettings.VideoResolution = structPlayerEncodeSettingsXAML.VideoResolution;
									return structPlayerEncodeSettingsXAML;
								}
								else
								{
									i++;
								}
							}
						}
					}
				}
				// The Unknown profile name marks no match: no page, no loaded settings, no stream,
				// no matching entry, or an exception. Values are only written to the stream here;
				// committing them is left to ApplyEncodeSettings.
				result = new StructPlayerEncodeSettingsXAML
				{
					ProfileName = "Unknown"
				};
			}
			catch
			{
				result = new StructPlayerEncodeSettingsXAML
				{
					ProfileName = "Unknown"
				};
			}
			return result;
		}

		public void ApplyEncodeSettings()
		{
			try
			{
				if (!this.IsStopped)
				{
					if (this.player.Stream != null)
					{
						if (this.player.Stream.State == StreamState.Running)
						{
							if (this.PagePlayers.Count > 0)
							{
								if (PlayersManager.playerEncodeSettings != null)
								{
									StructPlayerEncodeSettingsXAML structPlayerEncodeSettingsXAML = this.SetEncodeSettings();
									if (structPlayerEncodeSettingsXAML.ProfileName != "Unknown")
									{
										// Struct Equals compares every field, so the same profile
										// is not applied twice; _current changes only after Apply
										// succeeds, so a failed Apply is retried on the next call.
										if (!this._current.Equals(structPlayerEncodeSettingsXAML))
										{
											try
											{
												this.player.Stream.EncodeSettings.Apply();
												this._current = structPlayerEncodeSettingsXAML;
											}
											catch
											{
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		public void AddPagePlayer(PagePlayVideo pagePlayer)
		{
			// A page already in the list is ignored, so adding it twice does not attach a second
			// handler.
			if (!this.PagePlayers.Contains(pagePlayer))
			{
				pagePlayer.Player = this.player;
				pagePlayer.PlayerPropertyChanged += new PropertyChangedEventHandler(this.pagePlayer_PlayerPropertyChanged);
				this.PagePlayers.Add(pagePlayer);
				// Writes this page's profile into the stream settings before Play, so a stream
				// started next uses it; the returned entry is not needed here.
				this.SetEncodeSettings();
				this.SetPlayerSettings();
				this.Play();
			}
		}

		public void RemovePagePlayer(PagePlayVideo pagePlayer)
		{
			this.PagePlayers.Remove(pagePlayer);
			// The page is detached and unhooked even if it was not in the list; mute and volume
			// are then taken from the remaining pages.
			pagePlayer.Player = null;
			pagePlayer.PlayerPropertyChanged -= new PropertyChangedEventHandler(this.pagePlayer_PlayerPropertyChanged);
			this.SetPlayerSettings();
		}

		private void pagePlayer_PlayerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.SetPlayerSettings();
		}

		private void SetPlayerSettings()
		{
			try
			{
				if (this.player.Stream != null)
				{
					PagePlayVideo currentPagePlayer = this.GetCurrentPagePlayer();
					if (currentPagePlayer != null)
					{
						this.player.Mute = currentPagePlayer.Mute;
						this.player.Volume = currentPagePlayer.SoundVolume;
					}
				}
			}
			catch
			{
			}
		}

		public void Play()
		{
			try
			{
				if (this.ixdarel.Session.IsOpened)
				{
					if (!this.IsStopped)
					{
						if (this.PagesCount > 0)
						{
							// Playback starts only when the stream is absent or stopped, so a
							// running stream is left alone when more pages join.
							if (this.player.Stream == null || this.player.Stream.State == StreamState.Stoped)
							{
								this.SetEncodeSettings();
								IxdarelXAML ixdarelXAML = this.GetIxdarelXAML();
								// The first page's box object decides whether a forced start is
								// requested.
								if (ixdarelXAML != null && ixdarelXAML.IsForcePlay)
								{
									this.player.Play(StreamStartFlags.ForceStart);
								}
								else
								{
									this.player.Play(StreamStartFlags.None);
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		public void Stop()
		{
			if (!this.IsStopped)
			{
				// Each removal shrinks the list, so index 0 names the next page until the list is
				// empty; the shared player is stopped afterwards.
				while (this.PagePlayers.Count > 0)
				{
					this.RemovePagePlayer(this.PagePlayers[0]);
				}
				try
				{
					Debug.WriteTraceInformation(0, "[PlayerStruct] Stop");
					this.player.Stop();
				}
				catch
				{
				}
			}
		}

		public Player GetPlayer()
		{
			return this.player;
		}
	}
}
