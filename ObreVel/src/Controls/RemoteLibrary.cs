/*
 * Declares static P/Invoke entry points into RCXAMLGen.dll: Init and Close, a generate call taking
 * two strings, paired length and fill calls for two byte buffers, and two integer size queries.
 * The class holds no state, and strings and arrays use default marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace ObreVel.Controls
{
    public class RemoteLibrary
    {
        [DllImport("RCXAMLGen.dll")]
        public static extern void Init(String remotePath, String skinPath);

        [DllImport("RCXAMLGen.dll")]
        public static extern void GenerateRemote(String config, String skin);

        /// <summary>
        /// The array is handed to native code to fill, and sizing it is left to the caller, for
        /// example with the value from GetRemoteLength.
        /// </summary>
        [DllImport("RCXAMLGen.dll")]
        public static extern void GetRemote(byte[] pBuffer);

        [DllImport("RCXAMLGen.dll")]
        public static extern int GetRemoteLength();

        [DllImport("RCXAMLGen.dll")]
        public static extern void GetResources(byte[] pBuffer);

        [DllImport("RCXAMLGen.dll")]
        public static extern int GetResourcesLength();

        [DllImport("RCXAMLGen.dll")]
        public static extern int GetRemoteWidth();

        [DllImport("RCXAMLGen.dll")]
        public static extern int GetRemoteHeight();

        [DllImport("RCXAMLGen.dll")]
        public static extern void Close();
    }
}
