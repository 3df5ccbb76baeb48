// Stand-in for the box SDK (SlingSDK): its enums, event arguments, request results and exceptions.
using System;
using System.Threading;

namespace SlingSDK.Core
{
    public enum IxdarelType { Unknown, Classic, AV, Tuner, Pro, IXDAREL_TYPE_PRO_HDMI }
    public enum IxdarelStatus { Unknown, Available, AlreadyInUse }
    public enum IxdarelSessionStatus { Closed, Opening, Opened }
    public enum UserAccountType { Standard, Admin, Remote }
    public enum ProfileType { FilePC }
    public enum InputType { Unknown = 0, UNDEFINED = 0, Tuner = 1, ANTENNA = 1, Composite = 2, COMPOSITE = 2, SVideo = 3, SVIDEO = 3, Component = 4, COMPONENT = 4 }
    public enum InputDeviceCategory { Unknown = 0, UNDEFINED = 0, OTHER, SATELLITE, VCR, PVR, DVDP, DVDR, CD, CABLEBOX, BASICCABLE, ANALOGANT, DIGITALANT }
    public enum VideoLockState { NotLocked, Locked }
    public enum PlayerState { Idle, Playing, Stopped }
    public enum PlayerAspectRatio { Ratio4x3, Ratio16x9 }
    public enum StreamState { Stoped, Running }
    [Flags] public enum StreamStartFlags { None = 0, ForceStart = 1 }
    public enum StreamAudioType { Stereo, Mono, Left, Right }
    public enum StreamEncodeProfile { Generic, Control, Drama, Music, News, Sports }
    public enum StreamVideoResolution { Res128x96, Res160x120, Res176x120, Res224x176, Res256x192, Res320x240, Res320x480, Res352x240, Res448x240, Res640x240, Res640x480 }

    public class BaseEventArgs : EventArgs { }
    public class CurrentInputSwitchedEventArgs : BaseEventArgs { }
    public class DeviceTakenoverEventArgs : BaseEventArgs { }

    public class IxdarelEventArgs : BaseEventArgs
    {
        internal IxdarelEventArgs(Ixdarel ixdarel) { Ixdarel = ixdarel; }
        public Ixdarel Ixdarel { get; }
    }

    public class VideoLockChangeEventArgs : BaseEventArgs
    {
        internal VideoLockChangeEventArgs(VideoLockState state) { VideoLockState = state; }
        public VideoLockState VideoLockState { get; }
    }

    public class VideoFrameEventArgs : BaseEventArgs
    {
        internal VideoFrameEventArgs(VideoFrameData data) { VideoFrameData = data; }
        public VideoFrameData VideoFrameData { get; }
    }

    /// <summary>One Bgr32 frame, rows bottom-up, in unmanaged memory that lives until the handlers return.</summary>
    public class VideoFrameData
    {
        internal VideoFrameData(int width, int height, IntPtr pixels, int size) { Width = width; Height = height; PixelData = pixels; PixelDataSize = size; }
        public int Width { get; }
        public int Height { get; }
        public IntPtr PixelData { get; }
        public int PixelDataSize { get; }
    }

    internal static class Async
    {
        /// <summary>Returns a poster bound to the caller's synchronization context (a pool thread when there is none).</summary>
        internal static Action<Action> Capture()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            return action =>
            {
                if (context != null) context.Post(_ => action(), null);
                else ThreadPool.QueueUserWorkItem(_ => action());
            };
        }

        internal static void Post(Action action) { Capture()(action); }
    }
}

namespace SlingSDK.Requests
{
    public enum RequestCompletionStatus { Success = 0, SUCCESS = 0, Failure = 1 }

    public class RequestCompletedEventArgs : SlingSDK.Core.BaseEventArgs
    {
        /// <summary>errorCode 0 is success; any other value is an SBILErrorCode.</summary>
        internal RequestCompletedEventArgs(int errorCode)
        {
            Status = errorCode == 0 ? RequestCompletionStatus.Success : RequestCompletionStatus.Failure;
            Result = errorCode == 0 ? null : new SBILRequestError(errorCode);
        }
        public RequestCompletionStatus Status { get; }
        public object Result { get; }
    }

    public class SBILRequestError
    {
        internal SBILRequestError(int errorCode) { ErrorCode = errorCode; }
        public int ErrorCode { get; }
    }
}

namespace SlingSDK.Exceptions
{
    public class ObjectBusyException : Exception
    {
        public ObjectBusyException() : base("A request on this object is still in progress.") { }
    }

    public class PropertyInaccessibleException : Exception
    {
        public PropertyInaccessibleException(string property) : base(property + " is not known yet.") { }
    }
}
