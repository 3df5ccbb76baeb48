/*
 * Exercises the SBILBridge wrapper against a native libSBIL.so that exports SBILStubNotify, a call
 * that injects a library notification with a code and a parameter. Whether a Core currently exists
 * decides whether such a notification finds an instance, and the notification then reaches the
 * handlers on Core.AsyncEvent. Delivery is asynchronous, so the event tests block on a
 * ManualResetEvent with a five-second limit instead of asserting at once. The last tests cover
 * KeyCollection disposal and the Misc debug text helpers.
 */
using System.Runtime.InteropServices;
using System.Threading;
using SBILBridge;
using Xunit;

public class BridgeTests
{
    /// <summary>
    /// Returns 0 when a Core exists to take the notification and 1 when none does, as the first
    /// test asserts.
    /// </summary>
    [DllImport("libSBIL.so")]
    private static extern int SBILStubNotify(uint code, uint param);

    [Fact]
    public void CoreCreatesAndDisposesTheLibraryInstance()
    {
        var core = new Core();
        core.Dispose();

        // A notification after dispose finds no instance to speak through.
        Assert.Equal(1, SBILStubNotify(1, 2));
        // Creating a new Core makes an instance available again.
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
            // The handler writes locals that are read after the using block; it calls Set after
            // those writes, and the test waits on that signal before asserting.
            core.AsyncEvent += args => { code = args.Code; param = args.Param; arrived.Set(); };

            SBILStubNotify(0x1234, 42);

            Assert.True(arrived.WaitOne(5000));
        }
        Assert.Equal(0x1234u, code);
        Assert.Equal(42u, param);
    }

    [Fact]
    public void EventAfterAHandlerThrewIsStillDelivered()
    {
        var second = new ManualResetEvent(false);
        using (var core = new Core())
        {
            core.AsyncEvent += args =>
            {
                if (args.Code == 1)
                    throw new System.InvalidOperationException();
                second.Set();
            };

            // Code 1 makes the handler throw, so the wait below succeeds only if the bridge keeps
            // delivering and code 2 still arrives.
            SBILStubNotify(1, 0);
            SBILStubNotify(2, 0);

            Assert.True(second.WaitOne(5000));
        }
    }

    [Fact]
    public void EventsStayOneAtATimeWhenTheLastInstanceIsReplacedDuringAHandler()
    {
        var handling = new ManualResetEvent(false);
        var release = new ManualResetEvent(false);
        // This handler signals that it has started and then blocks until release, so it is still
        // running when first is disposed and the second Core is created.
        var first = new Core();
        first.AsyncEvent += args => { handling.Set(); release.WaitOne(5000); };
        SBILStubNotify(1, 0);
        Assert.True(handling.WaitOne(5000));
        first.Dispose();

        int running = 0, overlaps = 0, arrived = 0;
        using (var core = new Core())
        {
            core.AsyncEvent += args =>
            {
                // running counts the handlers currently inside this body; a value above 1 on entry
                // means two deliveries overlapped, and the 100 ms sleep widens the window in which
                // that could happen.
                if (Interlocked.Increment(ref running) > 1)
                    Interlocked.Increment(ref overlaps);
                Thread.Sleep(100);
                Interlocked.Decrement(ref running);
                Interlocked.Increment(ref arrived);
            };
            // Lets the old instance's handler return; the sleep gives it time to finish before the
            // new notifications are sent.
            release.Set();
            Thread.Sleep(100);

            SBILStubNotify(2, 0);
            SBILStubNotify(3, 0);
            // Polls up to 500 times at 10 ms each, about five seconds, until both events have been
            // handled.
            for (int wait = 0; wait != 500 && arrived != 2; ++wait)
                Thread.Sleep(10);
        }
        Assert.Equal(2, arrived);
        Assert.Equal(0, overlaps);
    }

    [Fact]
    public void KeyCollectionGrowsAndEmptiesOnDispose()
    {
        // Three keys go in, one built with a second argument of 250. Dispose must empty the
        // collection, and a second Dispose must not throw.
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
        // Each helper must embed the code it is given: 5 as eight hex digits, and -1 as
        // 0xFFFFFFFF, its unsigned 32-bit pattern.
        Assert.Contains("0x00000005", Misc.DbgStatusCodeA(5));
        Assert.StartsWith("operation", Misc.DbgOperationCodeA(7));
        Assert.Contains("0xFFFFFFFF", Misc.DbgEventCodeA(-1));
    }
}
