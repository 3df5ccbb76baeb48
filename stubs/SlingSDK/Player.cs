// Stand-in for the box SDK (SlingSDK): the player, the box's stream, its encode settings and the video the box sends.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using SBILBridge.Defs;
using SlingSDK.Exceptions;
using SlingSDK.Requests;

namespace SlingSDK.Core
{
    public class Player : IDisposable
    {
        public delegate void StartedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public delegate void StoppedEventHandler(object sender, BaseEventArgs eventArgs);
        public delegate void VideoFrameEventHandler(object sender, VideoFrameEventArgs eventArgs);
        public event StartedEventHandler Started;
        public event StoppedEventHandler Stopped;
        public event VideoFrameEventHandler VideoFrame;

        /// <summary>Idle until the first Play or Stop.</summary>
        public PlayerState State { get; internal set; }
        public bool Mute { get; set; }
        public int Volume { get; set; }
        /// <summary>Null until SetIxdarel.</summary>
        public SlingStream Stream { get; private set; }

        public void SetIxdarel(Ixdarel ixdarel)
        {
            Stream?.Halt(true);
            Stream = new SlingStream(this, ixdarel);
        }

        /// <summary>
        /// Starts the stream of an open session; Started and StreamingStarted follow after the call
        /// returns. A box another viewer uses fails with SbFwStrmNotAvailable unless forced.
        /// While a start is still pending, a further Play throws ObjectBusyException.
        /// </summary>
        public void Play(StreamStartFlags flags)
        {
            if (Stream == null) throw new InvalidOperationException("No Ixdarel set.");
            if (Stream.State == StreamState.Running) return;
            if (Stream.Starting) throw new ObjectBusyException();
            SlingStream stream = Stream;
            stream.Starting = true;
            Ixdarel box = stream.CurrentIxdarel;
            Action<Action> post = Async.Capture();
            int error = !box.Session.IsOpened ? (int)SBILErrorCode.DeviceNotOpen
                : box.InUse && (flags & StreamStartFlags.ForceStart) == 0 ? (int)SBILErrorCode.SbFwStrmNotAvailable : 0;
            if (error == 0)
            {
                box.TakeFromOtherViewer(post);
                stream.Start();
            }
            State = error == 0 ? PlayerState.Playing : PlayerState.Stopped;
            RequestCompletedEventArgs result = new RequestCompletedEventArgs(error);
            post(() =>
            {
                stream.Starting = false;
                Started?.Invoke(this, result);
                stream.RaiseStarted(result);
                if (error == 0) box.RaiseVideoLock();
            });
        }

        /// <summary>Ends the stream; StreamingStopped (when it ran) and Stopped follow after the call returns.</summary>
        public void Stop()
        {
            Stream?.Halt(true);
            State = PlayerState.Stopped;
            Async.Post(() => Stopped?.Invoke(this, new BaseEventArgs()));
        }

        public void Dispose() { Stream?.Halt(false); }

        internal void RaiseFrame(VideoFrameData frame) { VideoFrame?.Invoke(this, new VideoFrameEventArgs(frame)); }
    }

    public class SlingStream
    {
        public delegate void StreamingStartedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public delegate void StreamingStoppedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public event StreamingStartedEventHandler StreamingStarted;
        public event StreamingStoppedEventHandler StreamingStopped;

        private readonly Player _player;
        /// <summary>Identifies the running frame thread; null while stopped.</summary>
        private volatile object _run;
        internal volatile StreamEncodeSettings Applied;
        /// <summary>A Play of this stream waits for its result.</summary>
        internal bool Starting;

        internal SlingStream(Player player, Ixdarel ixdarel)
        {
            _player = player;
            CurrentIxdarel = ixdarel;
            EncodeSettings = new StreamEncodeSettings(this);
        }

        public Ixdarel CurrentIxdarel { get; }
        public StreamEncodeSettings EncodeSettings { get; }
        public StreamState State { get { return _run != null ? StreamState.Running : StreamState.Stoped; } }

        internal void Start()
        {
            Applied = EncodeSettings.Copy();
            object run = new object();
            _run = run;
            CurrentIxdarel.Streamer = this;
            new Thread(() => Send(run)) { IsBackground = true, Name = "SlingSDK video" }.Start();
        }

        internal void Halt(bool raise)
        {
            if (_run == null) return;
            _run = null;
            if (CurrentIxdarel.Streamer == this) CurrentIxdarel.Streamer = null;
            _player.State = PlayerState.Stopped;
            if (raise) Async.Post(() => StreamingStopped?.Invoke(this, new RequestCompletedEventArgs(0)));
        }

        internal void RaiseStarted(RequestCompletedEventArgs result) { StreamingStarted?.Invoke(this, result); }

        /// <summary>The frame thread: one frame of the applied size every 1/FrameRate s until the run ends.</summary>
        private void Send(object run)
        {
            for (long frame = 0; _run == run; frame++)
            {
                StreamEncodeSettings settings = Applied;
                string[] size = settings.VideoResolution.ToString().Substring(3).Split('x');
                int width = int.Parse(size[0]), height = int.Parse(size[1]);
                int[] pixels = Frames.Paint(CurrentIxdarel.Inputs.CurrentInput, width, height, frame);
                IntPtr buffer = Marshal.AllocHGlobal(pixels.Length * 4);
                try
                {
                    Marshal.Copy(pixels, 0, buffer, pixels.Length);
                    if (_run == run) _player.RaiseFrame(new VideoFrameData(width, height, buffer, pixels.Length * 4));
                }
                catch (Exception)
                {
                    // A failing handler must not end the box's stream.
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                Thread.Sleep(1000 / Math.Max(1, Math.Min(60, settings.FrameRate)));
            }
        }
    }

    public class StreamEncodeSettings
    {
        private readonly SlingStream _stream;

        internal StreamEncodeSettings(SlingStream stream)
        {
            _stream = stream;
            FrameRate = 15;
            VideoBitrate = 1000;
            VideoResolution = StreamVideoResolution.Res320x240;
        }

        public StreamAudioType AudioType { get; set; }
        public bool ManualMode { get; set; }
        public StreamEncodeProfile Profile { get; set; }
        public int FrameRate { get; set; }
        public int VideoBitrate { get; set; }
        public StreamVideoResolution VideoResolution { get; set; }

        /// <summary>The running stream takes these settings from its next frame on.</summary>
        public void Apply() { _stream.Applied = Copy(); }

        internal StreamEncodeSettings Copy() { return (StreamEncodeSettings)MemberwiseClone(); }
    }

    /// <summary>The picture a box sends for its current input and channel.</summary>
    internal static class Frames
    {
        private static readonly int[] Bars = { 0xFFFFFF, 0xFFFF00, 0x00FFFF, 0x00FF00, 0xFF00FF, 0xFF0000, 0x0000FF, 0x101010 };
        private static readonly string[] Digits =
        {
            "111101101101111", "010110010010111", "111001111100111", "111001111001111", "101101111001001",
            "111100111001111", "111100111101111", "111001001001001", "111101111101111", "111101111001111"
        };

        /// <summary>
        /// Bgr32 pixels, bottom row first. With a source: colour bars laid out by input type,
        /// shifted by channel, a moving line and the channel number at the top left. Without: snow.
        /// A red mark at the top right follows an IR key.
        /// </summary>
        internal static int[] Paint(Input input, int width, int height, long frame)
        {
            int[] pixels = new int[width * height];
            bool source = input != null && input.HasSource;
            int channel = input == null ? 0 : input.Channels.CurrentChannelNumber;
            int layout = input == null ? 0 : (int)input.Type % 3;
            int line = (int)(frame * 2 % height);
            uint noise = (uint)frame * 2654435761u + 1;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int colour;
                    if (source)
                    {
                        int bar = layout == 0 ? x * 8 / width : layout == 1 ? y * 8 / height : x * 8 / width + y * 8 / height;
                        colour = y == line ? 0xFFFFFF : Bars[(bar + channel) & 7];
                    }
                    else
                    {
                        noise = noise * 1664525u + 1013904223u;
                        colour = (int)(noise >> 24) * 0x010101;
                    }
                    pixels[(height - 1 - y) * width + x] = colour;
                }
            }
            int cell = Math.Max(1, height / 40);
            if (source)
            {
                string text = channel.ToString();
                Fill(pixels, width, height, cell, cell, (text.Length * 4 + 1) * cell, 7 * cell, 0);
                for (int i = 0; i < text.Length; i++)
                    for (int k = 0; k < 15; k++)
                        if (char.IsDigit(text[i]) && Digits[text[i] - '0'][k] == '1')
                            Fill(pixels, width, height, (2 + i * 4 + k % 3) * cell, (2 + k / 3) * cell, cell, cell, 0xFFFFFF);
            }
            if (input != null && (DateTime.UtcNow - input.LastIrKey).TotalMilliseconds < 300)
                Fill(pixels, width, height, width - 4 * cell, cell, 3 * cell, 3 * cell, 0xFF0000);
            return pixels;
        }

        /// <summary>Fills a rectangle given from the top left of the picture.</summary>
        private static void Fill(int[] pixels, int width, int height, int left, int top, int w, int h, int colour)
        {
            for (int y = Math.Max(0, top); y < Math.Min(height, top + h); y++)
                for (int x = Math.Max(0, left); x < Math.Min(width, left + w); x++)
                    pixels[(height - 1 - y) * width + x] = colour;
        }
    }
}
