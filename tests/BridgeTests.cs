using System.Runtime.InteropServices;
using System.Threading;
using SBILBridge;
using Xunit;

public class BridgeTests
{
    [DllImport("libSBIL.so")]
    private static extern int SBILStubNotify(uint code, uint param);

    [Fact]
    public void CoreCreatesAndDisposesTheLibraryInstance()
    {
        var core = new Core();
        core.Dispose();

        // A notification after dispose finds no instance to speak through.
        Assert.Equal(1, SBILStubNotify(1, 2));
        using (new Core())
            Assert.Equal(0, SBILStubNotify(1, 2));
    }

    [Fact]
    public void LibraryEventArrivesOnAsyncEventWithCodeAndParam()
    {
        uint code = 0, param = 0;
        var arrived = new ManualResetEvent(false);
        using (var core = new Core())
        {
            core.AsyncEvent += args => { code = args.Code; param = args.Param; arrived.Set(); };

            SBILStubNotify(0x1234, 42);

            Assert.True(arrived.WaitOne(5000));
        }
        Assert.Equal(0x1234u, code);
        Assert.Equal(42u, param);
    }

    [Fact]
    public void KeyCollectionGrowsAndEmptiesOnDispose()
    {
        var keys = new Input.KeyCollection();
        keys.Add(new Input.KeyInfo(0x10));
        keys.Add(new Input.KeyInfo(0x11, 250));
        keys.Add(new Input.KeyInfo(0x12));
        Assert.Equal(3, keys.Count);

        keys.Dispose();
        Assert.Equal(0, keys.Count);
        keys.Dispose();
    }

    [Fact]
    public void DebugTextsDescribeTheCodeGiven()
    {
        Assert.Contains("0x00000005", Misc.DbgStatusCodeA(5));
        Assert.StartsWith("operation", Misc.DbgOperationCodeA(7));
        Assert.Contains("0xFFFFFFFF", Misc.DbgEventCodeA(-1));
    }
}
