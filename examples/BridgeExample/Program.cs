using System;
using System.Runtime.InteropServices;
using System.Threading;
using SBILBridge;

// Creates the library instance, lets the stand-in library raise one event, builds an IR key
// sequence, prints a debug text and an unpacked version, then disposes the instance.
internal static class Program
{
    [DllImport("libSBIL.so")]
    private static extern int SBILStubNotify(uint code, uint param);

    private static void Main()
    {
        using (var core = new Core())
        {
            var arrived = new ManualResetEvent(false);
            core.AsyncEvent += args =>
            {
                Console.WriteLine("event: code {0}, param {1} ({2})", args.Code, args.Param, Misc.DbgEventCodeA((int)args.Code));
                arrived.Set();
            };
            SBILStubNotify(3, 17);
            arrived.WaitOne(5000);

            using (var keys = new Input.KeyCollection())
            {
                keys.Add(new Input.KeyInfo(0x21));
                keys.Add(new Input.KeyInfo(0x22, 300));
                Console.WriteLine("IR keys: {0}", keys.Count);
            }

            Console.WriteLine("status: {0}", Misc.DbgStatusCodeA(0));
            int version = VersionUtils.Pack(2, 5, 1203);
            Console.WriteLine("version: {0}.{1}.{2}", VersionUtils.UnpackMajor(version), VersionUtils.UnpackMinor(version), VersionUtils.UnpackBuild(version));
        }
    }
}
