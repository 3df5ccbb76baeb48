/*
 * Keeps one PlayerStruct per box, created when a page first asks to play that box and dropped when
 * the last page stops or the box leaves the directory. Encode profiles live in a static array that
 * the options bunch fills from storage on load, writes back on save and seeds with two defaults;
 * ApplyEncodingOptions pushes them to every wrapper. Stream start and stop events are relayed to
 * this class's own subscribers, with starts that set the unsupported-resolution flag held back.
 * ReleasePlayers stops everything and disposes the shared player.
 */
using SBILBridge;
using ObreVel.Core;
using ObreVel.Pages;
using SlingSDK.Core;
using SlingSDK.Requests;
using System;
using System.Collections.Generic;

namespace ObreVel.Managers
{
	public class PlayersManager
	{
		private BunchStructure bunch;

		/// <summary>
		/// Shared by every wrapper, which reads it to match page quality profiles; null until load
		/// or the defaults run.
		/// </summary>
		public static StructPlayerEncodeSettingsXAML[] playerEncodeSettings;

		private SlingStream.StreamingStartedEventHandler streamingStartedHandler;

		private SlingStream.StreamingStoppedEventHandler streamingStoppedHandler;

		private void ReadPlayerEncodeSettings(Storage storage)
		{
			// The count is stored under GlobalSettings and defaults to 0, which gives an empty
			// array; a stored value that is not an integer makes Convert.ToInt32 throw.
			int count = Convert.ToInt32(storage.GetNameField("GlobalSettings", "CountPropertyGroup", "0"));
			PlayersManager.playerEncodeSettings = new StructPlayerEncodeSettingsXAML[count];
			// Entries are structs, so each field is set in place through the array index; copying
			// an element into a local first would lose the writes.
			for (int i = 0; i < count; i++)
			{
				// Each profile has its own section, PlayerEncodeSettings0, PlayerEncodeSettings1
				// and so on, the same layout SavePlayerEncodeSettings writes.
				string key = "PlayerEncodeSettings" + Convert.ToString(i);
				PlayersManager.playerEncodeSettings[i].ProfileName = storage.GetNameField(key, "ProfileName", "default");
				PlayersManager.playerEncodeSettings[i].ProfileNameEncodeSettings = storage.GetNameField(key, "ProfileNameEncodeSettings", "Manual");
				PlayersManager.playerEncodeSettings[i].AudioBitrate = Convert.ToInt32(storage.GetNameField(key, "AudioBitrate", "16"));
				PlayersManager.playerEncodeSettings[i].FrameInterval = Convert.ToInt32(storage.GetNameField(key, "FrameInterval", "5"));
				PlayersManager.playerEncodeSettings[i].FrameRate = Convert.ToInt32(storage.GetNameField(key, "FrameRate", "30"));
				PlayersManager.playerEncodeSettings[i].VideoBitrate = Convert.ToInt32(storage.GetNameField(key, "VideoBitrate", "1000"));
				string value = storage.GetNameField(key, "VideoResolution", "None");
				// Resolution is stored as text such as 320x240; the None default and any unknown
				// text both become 128x96.
				PlayersManager.playerEncodeSettings[i].VideoResolution = StructPlayerEncodeSettingsXAML.ConvertFromString(value);
				PlayersManager.playerEncodeSettings[i].VideoSmoothness = Convert.ToInt32(storage.GetNameField(key, "VideoSmoothness", "50"));
			}
		}

		private void SavePlayerEncodeSettings(Storage storage)
		{
			// Writes the current array length as the count, so the next load reads that many
			// sections; sections beyond it from a longer earlier save stay in storage but are not
			// read.
			storage.SetNameField("GlobalSettings", "CountPropertyGroup", Convert.ToString(PlayersManager.playerEncodeSettings.Length));
			for (int i = 0; i < PlayersManager.playerEncodeSettings.Length; i++)
			{
				string key = "PlayerEncodeSettings" + Convert.ToString(i);
				storage.SetNameField(key, "ProfileName", Convert.ToString(PlayersManager.playerEncodeSettings[i].ProfileName));
				storage.SetNameField(key, "ProfileNameEncodeSettings", Convert.ToString(PlayersManager.playerEncodeSettings[i].ProfileNameEncodeSettings));
				storage.SetNameField(key, "AudioBitrate", Convert.ToString(PlayersManager.playerEncodeSettings[i].AudioBitrate));
				storage.SetNameField(key, "FrameInterval", Convert.ToString(PlayersManager.playerEncodeSettings[i].FrameInterval));
				storage.SetNameField(key, "FrameRate", Convert.ToString(PlayersManager.playerEncodeSettings[i].FrameRate));
				storage.SetNameField(key, "VideoBitrate", Convert.ToString(PlayersManager.playerEncodeSettings[i].VideoBitrate));
				storage.SetNameField(key, "VideoResolution", StructPlayerEncodeSettingsXAML.ConvertToString(PlayersManager.playerEncodeSettings[i].VideoResolution));
				storage.SetNameField(key, "VideoSmoothness", Convert.ToString(PlayersManager.playerEncodeSettings[i].VideoSmoothness));
			}
		}

		private Dictionary<Ixdarel, PlayerStruct> Players = new Dictionary<Ixdarel, PlayerStruct>();

		/// <summary>
		/// Looks up the box directory in application resources; when it is present, removing a box
		/// there stops and drops that box's player.
		/// </summary>
		public PlayersManager()
		{
			TalneVioXAML talneVioXAML = (TalneVioXAML)System.Windows.Application.Current.Resources["IxdarelDirectory"];
			if (talneVioXAML != null)
			{
				talneVioXAML.IxdarelRemoved += new IxdarelCollection.BoxRemovedEventHandler(this.boxDir_BoxRemoved);
			}
		}

		public void SetOptionsManager(OptionsManager optionManager)
		{
			// Re-registering first unregisters from the previous bunch, so it no longer loads or
			// saves these settings.
			if (this.bunch != null)
			{
				this.bunch.UnRegisterObject(this);
			}
			this.bunch = optionManager.RegisterObject(this);
			this.bunch.CreateDefault += new OptionsManagerEventHandler(this.bunch_CreateDefault);
			this.bunch.Save += new OptionsManagerEventHandler(this.bunch_Save);
			this.bunch.Load += new OptionsManagerEventHandler(this.bunch_Load);
		}

		private void bunch_Load(object sender, Storage storage)
		{
			this.ReadPlayerEncodeSettings(storage);
		}

		private void bunch_Save(object sender, Storage storage)
		{
			this.SavePlayerEncodeSettings(storage);
		}

		private void bunch_CreateDefault(object sender, Storage storage)
		{
			// Two manual profiles: High at 25 fps, bitrate 1000 and 320x240; Low at 5 fps, bitrate
			// 128 and 128x96.
			PlayersManager.playerEncodeSettings = new StructPlayerEncodeSettingsXAML[2];
			PlayersManager.playerEncodeSettings[0].ProfileName = "High";
			PlayersManager.playerEncodeSettings[0].ProfileNameEncodeSettings = "Manual";
			PlayersManager.playerEncodeSettings[0].AudioBitrate = 16;
			PlayersManager.playerEncodeSettings[0].FrameInterval = 5;
			PlayersManager.playerEncodeSettings[0].FrameRate = 25;
			PlayersManager.playerEncodeSettings[0].VideoBitrate = 1000;
			PlayersManager.playerEncodeSettings[0].VideoResolution = StreamVideoResolution.Res320x240;
			PlayersManager.playerEncodeSettings[0].VideoSmoothness = 50;
			PlayersManager.playerEncodeSettings[1].ProfileName = "Low";
			PlayersManager.playerEncodeSettings[1].ProfileNameEncodeSettings = "Manual";
			PlayersManager.playerEncodeSettings[1].AudioBitrate = 16;
			PlayersManager.playerEncodeSettings[1].FrameInterval = 5;
			PlayersManager.playerEncodeSettings[1].FrameRate = 5;
			PlayersManager.playerEncodeSettings[1].VideoBitrate = 128;
			PlayersManager.playerEncodeSettings[1].VideoResolution = StreamVideoResolution.Res128x96;
			PlayersManager.playerEncodeSettings[1].VideoSmoothness = 50;
		}

		public void ApplyEncodingOptions()
		{
			// Each wrapper applies settings only when its stream is running and the matched
			// profile has changed.
			foreach (KeyValuePair<Ixdarel, PlayerStruct> keyValuePair in this.Players)
			{
				keyValuePair.Value.ApplyEncodeSettings();
			}
		}

		public void boxDir_BoxRemoved(object sender, IxdarelEventArgs eventArgs)
		{
			PlayerStruct playerStruct;
			if (this.Players.TryGetValue(eventArgs.Ixdarel, out playerStruct))
			{
				// Stream events are unhooked only while the shared stream is on this box, but the
				// wrapper is stopped and removed either way.
				if (playerStruct.GetPlayer().Stream.CurrentIxdarel == eventArgs.Ixdarel)
				{
					playerStruct.GetPlayer().Stream.StreamingStarted -= new SlingStream.StreamingStartedEventHandler(this.Stream_StreamingStarted);
					playerStruct.GetPlayer().Stream.StreamingStopped -= new SlingStream.StreamingStoppedEventHandler(this.Stream_StreamingStopped);
				}
				playerStruct.Stop();
				this.Players.Remove(eventArgs.Ixdarel);
			}
		}

		public void PlayBox(Ixdarel Ixdarel, PagePlayVideo pagePlayVideo)
		{
			PlayerStruct playerStruct;
			// A wrapper is created only on the first request for a box; later pages for that box
			// join the existing one.
			if (!this.Players.TryGetValue(Ixdarel, out playerStruct))
			{
				playerStruct = new PlayerStruct(Ixdarel);
				this.Players.Add(Ixdarel, playerStruct);
				// A new wrapper resets the box's no-signal flag to __Null before playback starts.
				pagePlayVideo.Ixdarel.IsNotVideoSignal = SemiBoolean.__Null;
				if (playerStruct.GetPlayer().Stream != null)
				{
					playerStruct.GetPlayer().Stream.StreamingStarted += new SlingStream.StreamingStartedEventHandler(this.Stream_StreamingStarted);
					playerStruct.GetPlayer().Stream.StreamingStopped += new SlingStream.StreamingStoppedEventHandler(this.Stream_StreamingStopped);
				}
				else
				{
					// The wrapper is dropped again before this throw, so a retry creates a new one.
					this.Players.Remove(Ixdarel);
					throw new InvalidOperationException("Stream is not available.");
				}
			}
			// Adding the page may start playback on the shared player.
			playerStruct.AddPagePlayer(pagePlayVideo);
		}

		public void StopBox(Ixdarel Ixdarel, PagePlayVideo pagePlayVideo)
		{
			PlayerStruct playerStruct;
			if (this.Players.TryGetValue(Ixdarel, out playerStruct))
			{
				playerStruct.RemovePagePlayer(pagePlayVideo);
				// When the last page for a box leaves, the entry is dropped; while the shared
				// player still plays this box, its stream events are unhooked and it is stopped.
				if (playerStruct.PagesCount < 1)
				{
					if (playerStruct.GetPlayer().Stream.CurrentIxdarel == Ixdarel)
					{
						playerStruct.GetPlayer().Stream.StreamingStarted -= new SlingStream.StreamingStartedEventHandler(this.Stream_StreamingStarted);
						playerStruct.GetPlayer().Stream.StreamingStopped -= new SlingStream.StreamingStoppedEventHandler(this.Stream_StreamingStopped);
						playerStruct.Stop();
					}
					this.Players.Remove(Ixdarel);
				}
			}
		}

		/// <summary>
		/// Custom accessors keep the subscribers in private fields, so the relay handlers below can
		/// raise them.
		/// </summary>
		public event SlingStream.StreamingStartedEventHandler StreamingStarted
		{
			add
			{
				this.streamingStartedHandler += value;
			}
			remove
			{
				this.streamingStartedHandler -= value;
			}
		}

		public event SlingStream.StreamingStoppedEventHandler StreamingStopped
		{
			add
			{
				this.streamingStoppedHandler += value;
			}
			remove
			{
				this.streamingStoppedHandler -= value;
			}
		}

		private void Stream_StreamingStarted(object sender, RequestCompletedEventArgs eventArgs)
		{
			Debug.WriteTraceInformation(0, "[ObreVel] Stream_StreamingStarted - Enter");
			SlingStream slingStream = sender as SlingStream;
			PlayerStruct playerStruct = null;
			// The wrapper is found through the box the stream is currently playing; the resolution
			// flag is cleared before the result is examined.
			this.Players.TryGetValue(slingStream.CurrentIxdarel, out playerStruct);
			if (playerStruct != null && playerStruct.GetIxdarelXAML() != null)
			{
				playerStruct.GetIxdarelXAML().IsNotSupportedVideoResolution = false;
			}
			if (slingStream != null)
			{
				// With a non-null result and a known wrapper, the flag is set when the error code
				// equals the constant. Subscribers hear of the start only when that flag is off or
				// there is no box object; every other case is passed straight on.
				if (eventArgs.Result != null && playerStruct != null)
				{
					if (playerStruct.GetIxdarelXAML() != null)
					{
						playerStruct.GetIxdarelXAML().IsNotSupportedVideoResolution = ((eventArgs.Result as SBILRequestError).ErrorCode == -1842020351);
					}
					if (playerStruct.GetIxdarelXAML() == null || !playerStruct.GetIxdarelXAML().IsNotSupportedVideoResolution)
					{
						if (this.streamingStartedHandler != null)
						{
							this.streamingStartedHandler(sender, eventArgs);
						}
					}
				}
				else if (this.streamingStartedHandler != null)
				{
					this.streamingStartedHandler(sender, eventArgs);
				}
			}
			else if (this.streamingStartedHandler != null)
			{
				this.streamingStartedHandler(sender, eventArgs);
			}
			Debug.WriteTraceInformation(0, "[ObreVel] Stream_StreamingStarted - Leave");
		}

		private void Stream_StreamingStopped(object sender, RequestCompletedEventArgs eventArgs)
		{
			Debug.WriteTraceInformation(0, "[ObreVel] Stream_StreamingStopped - Enter");
			// Stop events are passed on unchanged.
			if (this.streamingStoppedHandler != null)
			{
				this.streamingStoppedHandler(sender, eventArgs);
			}
			Debug.WriteTraceInformation(0, "[ObreVel] Stream_StreamingStopped - Leave");
		}

		public void ReleasePlayers()
		{
			try
			{
				// Each wrapper's stream handlers come off and its dispatcher processing is
				// disabled before it is stopped; an exception anywhere ends the release without a
				// report.
				foreach (KeyValuePair<Ixdarel, PlayerStruct> keyValuePair in this.Players)
				{
					PlayerStruct playerStruct = keyValuePair.Value;
					Player player = playerStruct.GetPlayer();
					player.Stream.StreamingStarted -= new SlingStream.StreamingStartedEventHandler(this.Stream_StreamingStarted);
					player.Stream.StreamingStopped -= new SlingStream.StreamingStoppedEventHandler(this.Stream_StreamingStopped);
					playerStruct.Dispatcher.DisableProcessing();
					playerStruct.Stop();
				}
				this.Players.Clear();
				// The shared player is disposed after all wrappers have stopped; later wrappers
				// get a new one from StaticPlayer.
				PlayerStruct.StaticPlayer.Dispose();
				PlayerStruct._player = null;
			}
			catch
			{
			}
		}
	}
}
