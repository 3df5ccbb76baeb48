/*
 * Returns the executing assembly's directory, or its SlingSDK subfolder, from which RemoteControl
 * builds its skin paths.
 */
using System;
using System.IO;
using System.Reflection;

namespace ObreVel.Utilities
{
    public static class Utils
    {
        public static String GetLocationPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static String GetLocationSDKPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SlingSDK";
        }

    }
}
