/*
 * Turns remote-control commands into actions on the current device's current input. On
 * IXDAREL_TYPE_PRO_HDMI devices, keypad digits build a channel number of up to three digits. The
 * number is committed by Enter, by the third digit or by a two-second pause, and is cancelled by
 * Exit or by any key other than a digit or Clear. Channel up, down and last move through the
 * input's channel list, and anything else is sent as an IR key code. The digit buffer, its flag,
 * the timer and lastChannel are shared between OnRemoteCommand, the timer's Tick and the helpers.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using SlingSDK.Core;
using ObreVel.Utilities;
using System.Text.RegularExpressions;

namespace ObreVel.Core
{
    public class RemoteCommandsHandling
    {
        /// <summary>
        /// For the ten digit ids, the digit is taken from the last character, so each id must end
        /// in its digit.
        /// </summary>
        const string ID_KEYPAD_0 = "id.remote.pad.0";
        const string ID_KEYPAD_1 = "id.remote.pad.1";
        const string ID_KEYPAD_2 = "id.remote.pad.2";
        const string ID_KEYPAD_3 = "id.remote.pad.3";
        const string ID_KEYPAD_4 = "id.remote.pad.4";
        const string ID_KEYPAD_5 = "id.remote.pad.5";
        const string ID_KEYPAD_6 = "id.remote.pad.6";
        const string ID_KEYPAD_7 = "id.remote.pad.7";
        const string ID_KEYPAD_8 = "id.remote.pad.8";
        const string ID_KEYPAD_9 = "id.remote.pad.9";
        const string ID_KEYPAD_CLEAR = "id.remote.clear";
        const string ID_KEYPAD_EXIT = "id.remote.exit";
        const string ID_KEYPAD_ENTER = "id.remote.pad.enter";

        const string ID_CTRL_CHANNEL_LAST = "id.remote.channel.last";
        const string ID_CTRL_CHANNEL_NUMBER = "id.remote.channel.number";
        const string ID_CTRL_CHANNEL_UP = "id.remote.channel.up";
        const string ID_CTRL_CHANNEL_DOWN = "id.remote.channel.down";

        /// <summary>
        /// Reaching this many digits commits the number at once.
        /// </summary>
        const int CHANNEL_INPUT_NUM_DIGITS = 3;
        /// <summary>
        /// Channel that was current before SetChannel's latest switch; CHANNEL_LAST swaps it with
        /// the current one.
        /// </summary>
        private Channel lastChannel;

        private bool bChannelInput;
        private int iChannelDigits;
        /// <summary>
        /// Typed digits and their count. Both are reset when a new entry starts, so leftovers from
        /// a cancelled entry are harmless.
        /// </summary>
        private string szChannelDigits;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread like the key handlers.
        /// </summary>
        private Timer finishInputTimer;

        private TalneVioXAML SlingDir;


        public RemoteCommandsHandling()
        {
            // Read from the application's resources, so Application.Current must exist when this
            // object is built.
            SlingDir = ((TalneVioXAML)System.Windows.Application.Current.Resources["IxdarelDirectory"]);

            bChannelInput = false;
            iChannelDigits = 0;
            szChannelDigits = String.Empty;

            finishInputTimer = new Timer();
            finishInputTimer.Interval = 2000;
            finishInputTimer.Tick += new EventHandler(finishInputTimer_Tick);


        }

        //Sends remote commands
        public void OnRemoteCommand(int keyCode, string command)
        {
            //check if ixdarel is connected
            if (SlingDir.CurrentIxdarel != null)
            {
                //handle loval commands
                if (HandleChannelInput(command))
                    return;

                //handle ChannelDigits input or just send digits IR to the cable
                switch (command)
                {
                    // Reached only when HandleChannelInput returned false; these keys switch
                    // through the channel list instead of being sent as IR.
                    case ID_CTRL_CHANNEL_UP:
                        SetChannel(ID_CTRL_CHANNEL_UP, 0);
                        return;

                    case ID_CTRL_CHANNEL_DOWN:
                        SetChannel(ID_CTRL_CHANNEL_DOWN, 0);
                        return;

                    case ID_CTRL_CHANNEL_LAST:
                        SetChannel(ID_CTRL_CHANNEL_LAST, 0);
                        return;
                }

                // Convert.ToByte throws for codes outside 0–255. That and any send failure are
                // swallowed here, so the key is dropped.
                try
                {
                    //SendIrKey to current input 
                    SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.SendIrKey(Convert.ToByte(keyCode));
                }
                catch { }
            }
        }

        /// <summary>
        /// True means digit entry consumed the command and the caller does nothing more. On other
        /// device types every command returns false.
        /// </summary>
        private bool HandleChannelInput(string command)
        {

            if (SlingDir.CurrentIxdarel.Ixdarel.Type != IxdarelType.IXDAREL_TYPE_PRO_HDMI)
                return false;

            switch (command)
            {
                case ID_KEYPAD_0: case ID_KEYPAD_1: case ID_KEYPAD_2: case ID_KEYPAD_3: case ID_KEYPAD_4: case ID_KEYPAD_5: case ID_KEYPAD_6: case ID_KEYPAD_7: case ID_KEYPAD_8: case ID_KEYPAD_9:

                    // For example, "id.remote.pad.7" gives "7".
                    InputChannelDigit(command.Substring(command.Length - 1, 1));
                    break;
                case ID_KEYPAD_CLEAR:
                    // Clear works as a backspace only during an entry; otherwise it is consumed
                    // with no effect.
                    if (bChannelInput)
                        InputChannelDigit("*");
                    break;


                case ID_KEYPAD_EXIT:
                    FinishChannelInput(false);
                    break;

                case ID_KEYPAD_ENTER:
                    FinishChannelInput(true);
                    break;

                // Drops any pending digits, then returns true so OnRemoteCommand does not switch a
                // second time.
                case ID_CTRL_CHANNEL_LAST:
                    FinishChannelInput(false);
                    SetChannel( ID_CTRL_CHANNEL_LAST,0);
                    break;

                // Channel up, channel down and every other key cancel a pending entry and go back
                // to the caller.
                default:
                    FinishChannelInput(false);
                    return false;

            }
            return true;
        }



        enum teChannelCtrl
        {
            CHANNEL_EXPLICIT,
            CHANNEL_UP,
            CHANNEL_DOWN,
            CHANNEL_LAST
        }

        /// <summary>
        /// Maps a channel command id to teChannelCtrl and performs it; other ids return false
        /// without acting.
        /// </summary>
        bool SetChannel(string commandId, int number)
        {
            teChannelCtrl channelCtrl;
            switch (commandId)
            {
                case ID_CTRL_CHANNEL_NUMBER:
                    channelCtrl = teChannelCtrl.CHANNEL_EXPLICIT;
                    break;
                case ID_CTRL_CHANNEL_UP:
                    channelCtrl = teChannelCtrl.CHANNEL_UP;
                    break;
                case ID_CTRL_CHANNEL_DOWN:
                    channelCtrl = teChannelCtrl.CHANNEL_DOWN;
                    break;
                case ID_CTRL_CHANNEL_LAST:
                    channelCtrl = teChannelCtrl.CHANNEL_LAST;
                    break;
                default:
                    return false;
            }

            SetChannel(channelCtrl, number);

            return true;


        }

        private void FinishChannelInput(bool send)
        {

            // Makes repeated calls from Exit, other keys or a late Tick harmless.
            if (!bChannelInput)
                return;

            if (iChannelDigits == 0)
                send = false;

            // Cleared before sending, so a later Tick cannot commit the same digits twice.
            bChannelInput = false;
            finishInputTimer.Stop();

            // On cancel the buffer is left as is; InputChannelDigit clears it when the next entry
            // starts.
            if (!send)
                return;

            // A negative result ends the entry without switching.
            int ch = XamlHelpers.ParseInt(szChannelDigits);
            if (ch < 0)
                return;

            SetChannel(teChannelCtrl.CHANNEL_EXPLICIT, ch);

            szChannelDigits = String.Empty;
            iChannelDigits = 0;
        }

        /// <summary>
        /// Stores the channel being left in lastChannel before each switch, so CHANNEL_LAST can
        /// return to it. uChannel matters only for CHANNEL_EXPLICIT, and all exceptions are
        /// swallowed.
        /// </summary>
        private void SetChannel(teChannelCtrl controlCommand, int uChannel)
        {
            try
            {
                Channel currentChannel = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                int index = 0;
                int currentChannelNumber = currentChannel.Number;

                switch (controlCommand)
                {
                    case teChannelCtrl.CHANNEL_EXPLICIT:

                        // The first channel with this number wins; no match leaves the channel
                        // unchanged.
                        foreach (Channel channelTemp in SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels)
                        {
                            if (channelTemp.Number == uChannel)
                            {
                                lastChannel = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                                channelTemp.SwitchTo();
                                break;
                            }
                        }
                        break;

                    case teChannelCtrl.CHANNEL_UP:
                        currentChannel = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                        index = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.IndexOf(currentChannel);
                        // Wraps around: with 5 channels and the current one at index 4, 5 >= 5
                        // gives index 0.
                        index = index + 1;
                        if (index >= SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.Count)
                            index = 0;
                        lastChannel = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                        SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels[index].SwitchTo();
                        break;

                    case teChannelCtrl.CHANNEL_DOWN:
                        currentChannel = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                        index = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.IndexOf(currentChannel);
                        // Wraps around: from index 0, -1 becomes Count - 1, for example 4 with 5
                        // channels.
                        index = index - 1;
                        if (index < 0)
                            index = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.Count - 1;
                        lastChannel = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                        SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels[index].SwitchTo();
                        break;
                    case teChannelCtrl.CHANNEL_LAST:
                        // Null until this class has made a switch, so "last" does nothing before
                        // that.
                        if (lastChannel != null)
                        {
                            // Swaps the two channels, so pressing "last" repeatedly toggles
                            // between them.
                            Channel tmp = SlingDir.CurrentIxdarel.Ixdarel.Inputs.CurrentInput.Channels.CurrentChannel;
                            lastChannel.SwitchTo();
                            lastChannel = tmp;
                        }
                        break;
                    default: break;

                }

            }
            catch { }
        }

        /// <summary>
        /// Adds a digit, or removes one for "*", starting a new entry if none is active. It then
        /// commits at three digits or restarts the pause timer. The pattern is unanchored, so any
        /// string containing a digit or "*" passes.
        /// </summary>
        private bool InputChannelDigit(string ch)
        {

            if (!Regex.IsMatch(ch, @"[\d\*]"))
                return false;

            if (!bChannelInput)
            {
                bChannelInput = true;
                iChannelDigits = 0;
                szChannelDigits = String.Empty;
            }

            if (ch == "*")
            {
                // Backspace on an empty entry cancels it.
                if (iChannelDigits > 0)
                {
                    szChannelDigits = szChannelDigits.Substring(0, szChannelDigits.Length - 1);
                    iChannelDigits--;
                }
                else
                    FinishChannelInput(false);
            }
            else
            {
                // At the limit, the new digit replaces the last one instead of lengthening the
                // number.
                if (iChannelDigits == CHANNEL_INPUT_NUM_DIGITS)
                {
                    szChannelDigits = szChannelDigits.Substring(0, szChannelDigits.Length - 1);
                    iChannelDigits--;
                }
                szChannelDigits += ch;
                iChannelDigits++;
            }

            // For example, 1, 2, 3 selects channel 123 at once, while 4, 2 followed by a
            // two-second pause selects 42.
            if (iChannelDigits == CHANNEL_INPUT_NUM_DIGITS)
                FinishChannelInput(true);
            else
            {
                // Start alone does not restart a running timer's countdown.
                finishInputTimer.Stop();
                finishInputTimer.Start();
            }

            return true;
        }

        /// <summary>
        /// Stops itself so it fires once per pause, then commits the typed digits.
        /// </summary>
        void finishInputTimer_Tick(object sender, EventArgs e)
        {
            finishInputTimer.Stop();
            FinishChannelInput(true);
        }

    }
}
