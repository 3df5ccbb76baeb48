/*
 * Hosts a 3D remote control in gridRemoteContol and passes its key events on.
 * GenerateRemoteControl rebuilds the remote only when the ID differs from the last one, keeping
 * the show or power state of the control it replaces. It loads the remote from Remotes\_RemoteDB
 * under the SDK path, subscribes to its events and then sets the channel number from the current
 * device in the application resources. Any failure while building is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObreVel.Controls;
using ObreVel.Core;

namespace ObreVel.Pages
{
  /// <summary>
  /// Interaction logic for PageRemoteControl.xaml
  /// </summary>
  public partial class PageRemoteControl : UserControl
  {
    public RemoteControl3D remoteControl3D;

    public event RemoteEventHandler RemoteEvent;
    /// <summary>
    /// Starts as "..." so the first call with any real ID builds a remote.
    /// </summary>
    private string currRemoteID = "...";

    public PageRemoteControl()
    {

      this.InitializeComponent();
    }
    public void GenerateRemoteControl(string remoteID)
    {
      {
        try
        {
          // The ID is stored before building, so if building fails, a later call with the same ID
          // does not try again.
          if (this.currRemoteID != remoteID)
          {
            this.currRemoteID = remoteID;
            bool powerIsOn = false;
            if (this.gridRemoteContol.Children.Contains(this.remoteControl3D))
            {
              // The state is read before removal so the new remote starts with the same showRemote
              // setting.
              powerIsOn = this.remoteControl3D.showRemote.IsChecked.Value;
              this.gridRemoteContol.Children.Remove(this.remoteControl3D);
            }

            string ixdarelPath = Utilities.Utils.GetLocationSDKPath() + "\\";
            string path = ixdarelPath + @"Remotes\_RemoteDB";
            this.remoteControl3D = new RemoteControl3D(path);
            this.remoteControl3D.InitRemote(remoteID, powerIsOn);
            this.remoteControl3D.Remote.RemoteEvent += new RemoteEventHandler(this.oRemote_RemoteEvent);
            this.gridRemoteContol.Children.Add(this.remoteControl3D);

            try
            {

              TalneVioXAML talneVio = (TalneVioXAML)Application.Current.Resources["IxdarelDirectory"];
              // Uses the current channel object's number when one exists; otherwise it falls back
              // to the stored CurrentChannelNumber.
              if (talneVio.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel != null)
              {
                this.remoteControl3D.Remote.SetChannelNumber(talneVio.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel.Number);
              }
              else
              {
                this.remoteControl3D.Remote.SetChannelNumber(talneVio.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannelNumber);
              }

            }
            catch
            {
            }
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Re-raises the event with this page as sender and new arguments holding the same IR key and
    /// command.
    /// </summary>
    private void oRemote_RemoteEvent(object sender, RemoteEventArgs e)
    {
      if (this.RemoteEvent != null)
      {
        RemoteEventArgs remoteArgs = new RemoteEventArgs(e.GetIRKey(), e.GetCommand());
        this.RemoteEvent(this, remoteArgs);
      }
    }
  }
}
