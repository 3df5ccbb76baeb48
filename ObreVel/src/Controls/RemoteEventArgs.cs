/*
 * Event data carrying a remote-control key code and a command string, both fixed at construction
 * and read through getter methods.
 */
using System;

namespace ObreVel.Controls
{
    public class RemoteEventArgs : EventArgs
    {
        private int _irKey;
        private string _command;

        public RemoteEventArgs(int key, string cmd)
        {
            _irKey = key;
            _command = cmd;
        }

        public int GetIRKey()
        {
            return _irKey;
        }

        public string GetCommand()
        {
            return _command;
        }
    }
}
