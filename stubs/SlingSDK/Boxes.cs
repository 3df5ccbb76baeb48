// Stand-in for the box SDK (SlingSDK) and the boxes: directory, profile, sessions, inputs and channels, from SlingBoxes.xml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SBILBridge.Defs;
using SlingSDK.Exceptions;
using SlingSDK.Requests;

namespace SlingSDK.Core
{
    /// <summary>
    /// The boxes that exist: read from the file named by SLINGSDK_BOXES, by default SlingBoxes.xml
    /// beside this assembly, each time they are looked for.
    /// </summary>
    internal static class Boxes
    {
        internal static string FileName
        {
            get
            {
                return Environment.GetEnvironmentVariable("SLINGSDK_BOXES")
                    ?? Path.Combine(Path.GetDirectoryName(typeof(Boxes).Assembly.Location), "SlingBoxes.xml");
            }
        }

        internal static IEnumerable<XElement> All()
        {
            try { return XDocument.Load(FileName).Root.Elements("Box").ToList(); }
            catch (Exception e) when (e is IOException || e is System.Xml.XmlException) { return Enumerable.Empty<XElement>(); }
        }

        internal static XElement Find(string finderId)
        {
            return All().FirstOrDefault(b => Key((string)b.Attribute("finderId")) == Key(finderId));
        }

        internal static string Key(string finderId) { return (finderId ?? "").Replace("-", "").Trim().ToUpperInvariant(); }

        internal static bool Flag(XElement e, string name) { return (bool?)e.Attribute(name) == true; }

        internal static T Enum<T>(XElement e, string name) where T : struct
        {
            T value;
            return System.Enum.TryParse((string)e.Attribute(name), true, out value) ? value : default(T);
        }
    }

    public class SlingCore
    {
        /// <summary>Kept for the caller; the stand-in never contacts it.</summary>
        public string SrsAddress { get; set; }
        public IxdarelCollection Ixdareles { get; } = new IxdarelCollection();
    }

    public class IxdarelCollection
    {
        public delegate void BoxAddedEventHandler(object sender, IxdarelEventArgs eventArgs);
        public delegate void BoxRemovedEventHandler(object sender, IxdarelEventArgs eventArgs);
        public delegate void BoxDiscoveredEventHandler(object sender, IxdarelEventArgs eventArgs);
        public delegate void BoxLostEventHandler(object sender, IxdarelEventArgs eventArgs);
        public event BoxAddedEventHandler BoxAdded;
        public event BoxRemovedEventHandler BoxRemoved;
        public event BoxDiscoveredEventHandler BoxDiscovered;
        public event BoxLostEventHandler BoxLost;

        private readonly List<Ixdarel> _boxes = new List<Ixdarel>();
        private readonly List<Ixdarel> _onLan = new List<Ixdarel>();
        private System.Threading.Timer _lanTimer;

        public int LANAutoRefreshInterval { get; set; } = 10000;
        public int LANDiscoveryTimeout { get; set; } = 3000;

        /// <summary>While on, the LAN is searched LANDiscoveryTimeout ms after switching on and then every LANAutoRefreshInterval ms.</summary>
        public bool LANAutoRefreshEnabled
        {
            get { return _lanTimer != null; }
            set
            {
                if (value == (_lanTimer != null)) return;
                if (value)
                {
                    Action<Action> post = Async.Capture();
                    _lanTimer = new System.Threading.Timer(_ => post(Discover), null, LANDiscoveryTimeout, Math.Max(100, LANAutoRefreshInterval));
                }
                else
                {
                    _lanTimer.Dispose();
                    _lanTimer = null;
                }
            }
        }

        private Ixdarel Get(string finderId)
        {
            return _boxes.FirstOrDefault(b => Boxes.Key(b.FinderId) == Boxes.Key(finderId));
        }

        /// <summary>Returns the box already known under this finder ID, or a new one; null for an ID that is not hex digits.</summary>
        public Ixdarel CreateIxdarel(string finderId)
        {
            string key = Boxes.Key(finderId);
            if (key.Length == 0 || !key.All(Uri.IsHexDigit)) return null;
            Ixdarel box = Get(key);
            if (box == null)
            {
                box = new Ixdarel(finderId.Trim());
                _boxes.Add(box);
                BoxAdded?.Invoke(this, new IxdarelEventArgs(box));
            }
            return box;
        }

        public void Remove(Ixdarel ixdarel)
        {
            if (!_boxes.Remove(ixdarel)) return;
            _onLan.Remove(ixdarel);
            if (ixdarel.Session.IsOpened) ixdarel.Session.Close();
            BoxRemoved?.Invoke(this, new IxdarelEventArgs(ixdarel));
        }

        /// <summary>A missing file is an empty profile. Every device becomes a box in the profile.</summary>
        public void LoadFromProfileFile(string fileName, ProfileType profileType)
        {
            if (!File.Exists(fileName)) return;
            XElement db = XDocument.Load(fileName).Root.Element("DeviceDB");
            foreach (XElement device in db == null ? Enumerable.Empty<XElement>() : db.Elements("Device"))
            {
                string id = (string)device.Attribute("id") ?? "";
                Ixdarel box = Get(id) ?? new Ixdarel(id);
                if (!_boxes.Contains(box)) _boxes.Add(box);
                box.IsInProfile = true;
                box.Alias = (string)device.Attribute("alias") ?? "";
                box.Session.UserPassword = (string)device.Attribute("password") ?? "";
                box.Session.UserAccountType = Boxes.Enum<UserAccountType>(device, "account");
                BoxAdded?.Invoke(this, new IxdarelEventArgs(box));
            }
        }

        /// <summary>Writes the boxes in the profile; keepInputs keeps the Input nodes the file already has for them.</summary>
        public void SaveToProfileFile(string fileName, ProfileType profileType, bool keepInputs)
        {
            XDocument doc = File.Exists(fileName) ? XDocument.Load(fileName) : new XDocument(new XElement("SBProfile"));
            XElement oldDb = doc.Root.Element("DeviceDB");
            oldDb?.Remove();
            XElement db = new XElement("DeviceDB");
            doc.Root.Add(db);
            foreach (Ixdarel box in _boxes.Where(b => b.IsInProfile))
            {
                string id = box.FinderId.Replace("-", "");
                XElement device = keepInputs && oldDb != null ? oldDb.Elements("Device").FirstOrDefault(d => (string)d.Attribute("id") == id) : null;
                device = device ?? new XElement("Device");
                device.SetAttributeValue("id", id);
                device.SetAttributeValue("alias", box.Alias ?? "");
                device.SetAttributeValue("password", box.Session.UserPassword ?? "");
                device.SetAttributeValue("account", box.Session.UserAccountType);
                db.Add(device);
            }
            doc.Save(fileName);
        }

        /// <summary>One LAN search: the local boxes of the description are found, the ones found before and missing now are lost.</summary>
        private void Discover()
        {
            lock (_onLan)
            {
                if (_lanTimer == null) return;
                List<Ixdarel> found = new List<Ixdarel>();
                foreach (XElement d in Boxes.All().Where(d => Boxes.Flag(d, "local")))
                {
                    string id = (string)d.Attribute("finderId") ?? "";
                    Ixdarel box = Get(id);
                    if (box == null)
                    {
                        box = new Ixdarel(id) { Alias = (string)d.Attribute("name") ?? "" };
                        _boxes.Add(box);
                    }
                    box.Learn(d);
                    found.Add(box);
                    if (_onLan.Contains(box)) continue;
                    _onLan.Add(box);
                    BoxDiscovered?.Invoke(this, new IxdarelEventArgs(box));
                }
                foreach (Ixdarel box in _onLan.Except(found).ToList())
                {
                    _onLan.Remove(box);
                    if (!box.IsInProfile) _boxes.Remove(box);
                    BoxLost?.Invoke(this, new IxdarelEventArgs(box));
                }
            }
        }
    }

    public class Ixdarel
    {
        public delegate void DeviceOpenedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public delegate void DeviceClosedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public delegate void DeviceTakenoverEventHandler(object sender, DeviceTakenoverEventArgs eventArgs);
        public delegate void VideoLockChangedEventHandler(object sender, VideoLockChangeEventArgs eventArgs);
        public event DeviceOpenedEventHandler DeviceOpened;
        public event DeviceClosedEventHandler DeviceClosed;
        public event DeviceTakenoverEventHandler DeviceTakenover;
        public event VideoLockChangedEventHandler VideoLockChanged;

        /// <summary>The box's description, known once it was opened or found on the LAN.</summary>
        private XElement _description;
        private System.Threading.Timer _reclaimTimer;
        /// <summary>Another viewer is streaming from the box.</summary>
        internal bool InUse;
        internal SlingStream Streamer;

        internal Ixdarel(string finderId)
        {
            FinderId = finderId;
            Alias = "";
            Session = new IxdarelSession(this);
            Inputs = new InputCollection(this);
        }

        public string FinderId { get; }
        public string Alias { get; set; }
        public bool IsInProfile { get; set; }
        public IxdarelSession Session { get; }
        public InputCollection Inputs { get; }
        public bool IsLocal { get { return _description != null && Boxes.Flag(_description, "local"); } }
        public IxdarelStatus Status { get { return _description == null ? IxdarelStatus.Unknown : InUse ? IxdarelStatus.AlreadyInUse : IxdarelStatus.Available; } }
        public IxdarelType Type { get { return Boxes.Enum<IxdarelType>(Known("Type"), "type"); } }
        public bool IsUnconfigured { get { return Boxes.Flag(Known("IsUnconfigured"), "unconfigured"); } }

        private XElement Known(string property)
        {
            if (_description == null) throw new PropertyInaccessibleException(property);
            return _description;
        }

        internal void Learn(XElement description)
        {
            if (_description == null) InUse = Boxes.Flag(description, "inUse");
            _description = description;
        }

        /// <summary>Checks the box and the password when Open's completion runs.</summary>
        internal void CompleteOpen()
        {
            XElement d = Boxes.Find(FinderId);
            int error = 0;
            if (d == null)
                error = (int)SBILErrorCode.DeviceUnableLocate;
            else if (((string)d.Attribute(Session.UserAccountType == UserAccountType.Admin ? "adminPassword" : "userPassword") ?? "") != (Session.UserPassword ?? ""))
                error = (int)SBILErrorCode.SbFwAuthFail;
            if (error == 0)
            {
                Learn(d);
                Inputs.Fill(d);
                if (string.IsNullOrEmpty(Alias)) Alias = (string)d.Attribute("name") ?? "";
            }
            Session.Status = error == 0 ? IxdarelSessionStatus.Opened : IxdarelSessionStatus.Closed;
            DeviceOpened?.Invoke(this, new RequestCompletedEventArgs(error));
        }

        internal void RaiseClosed() { DeviceClosed?.Invoke(this, new RequestCompletedEventArgs(0)); }

        internal void RaiseVideoLock()
        {
            Input input = Inputs.CurrentInput;
            VideoLockChanged?.Invoke(this, new VideoLockChangeEventArgs(input != null && input.HasSource ? VideoLockState.Locked : VideoLockState.NotLocked));
        }

        /// <summary>A forced start takes the box from the other viewer, who takes it back after reclaimAfter seconds when the description gives them.</summary>
        internal void TakeFromOtherViewer(Action<Action> post)
        {
            if (!InUse) return;
            InUse = false;
            int seconds = (int?)_description.Attribute("reclaimAfter") ?? 0;
            if (seconds > 0)
                _reclaimTimer = new System.Threading.Timer(_ => post(Takeover), null, seconds * 1000, System.Threading.Timeout.Infinite);
        }

        private void Takeover()
        {
            InUse = true;
            if (!Session.IsOpened) return;
            Streamer?.Halt(true);
            Session.Status = IxdarelSessionStatus.Closed;
            Async.Post(() => DeviceTakenover?.Invoke(this, new DeviceTakenoverEventArgs()));
        }
    }

    public class IxdarelSession
    {
        private readonly Ixdarel _ixdarel;

        internal IxdarelSession(Ixdarel ixdarel)
        {
            _ixdarel = ixdarel;
            UserPassword = "";
        }

        public IxdarelSessionStatus Status { get; internal set; }
        public bool IsOpened { get { return Status == IxdarelSessionStatus.Opened; } }
        public UserAccountType UserAccountType { get; set; }
        public string UserPassword { get; set; }

        /// <summary>Goes to Opening at once; DeviceOpened follows after the call returns.</summary>
        public void Open()
        {
            if (Status != IxdarelSessionStatus.Closed) throw new ObjectBusyException();
            Status = IxdarelSessionStatus.Opening;
            Async.Post(_ixdarel.CompleteOpen);
        }

        /// <summary>Ends the box's stream, if any, and raises DeviceClosed after the call returns.</summary>
        public void Close()
        {
            if (Status == IxdarelSessionStatus.Opening) throw new ObjectBusyException();
            if (Status == IxdarelSessionStatus.Closed) return;
            _ixdarel.Streamer?.Halt(true);
            Status = IxdarelSessionStatus.Closed;
            Async.Post(_ixdarel.RaiseClosed);
        }
    }

    public class InputCollection : IEnumerable<Input>
    {
        public delegate void CurrentInputSwitchedEventHandler(object sender, CurrentInputSwitchedEventArgs eventArgs);
        public event CurrentInputSwitchedEventHandler CurrentInputSwitched;

        private readonly Ixdarel _ixdarel;
        private readonly List<Input> _inputs = new List<Input>();

        internal InputCollection(Ixdarel ixdarel) { _ixdarel = ixdarel; }

        /// <summary>Null until the box has been opened once.</summary>
        public Input CurrentInput { get; private set; }

        /// <summary>The inputs are learned at the first open and kept, with their state, afterwards.</summary>
        internal void Fill(XElement description)
        {
            if (_inputs.Count > 0) return;
            foreach (XElement e in description.Elements("Input")) _inputs.Add(new Input(this, e));
            CurrentInput = _inputs.FirstOrDefault(i => Boxes.Flag(i.Description, "current")) ?? _inputs.FirstOrDefault();
        }

        internal void Switch(Input input)
        {
            CurrentInput = input;
            Async.Post(() =>
            {
                CurrentInputSwitched?.Invoke(this, new CurrentInputSwitchedEventArgs());
                _ixdarel.RaiseVideoLock();
            });
        }

        public IEnumerator<Input> GetEnumerator() { return _inputs.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Input
    {
        public delegate void ConfigurationLoadedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public event ConfigurationLoadedEventHandler ConfigurationLoaded;

        private readonly InputCollection _owner;
        private bool _configurationLoaded;
        internal readonly XElement Description;
        /// <summary>When the last IR key was sent; the video shows it briefly.</summary>
        internal DateTime LastIrKey;

        internal Input(InputCollection owner, XElement description)
        {
            _owner = owner;
            Description = description;
            Channels = new ChannelCollection(this);
        }

        public InputType Type { get { return Boxes.Enum<InputType>(Description, "type"); } }
        public InputDeviceCategory DeviceCategory { get { return Boxes.Enum<InputDeviceCategory>(Description, "category"); } }
        public string DeviceBrand { get { return (string)Description.Attribute("brand") ?? ""; } }
        public List<string> IrSetupCode { get { return ((string)Description.Attribute("irCodes") ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList(); } }
        public ChannelCollection Channels { get; }
        public bool IsCurrent { get { return _owner.CurrentInput == this; } }
        internal bool HasSource { get { return Boxes.Flag(Description, "source"); } }

        public string DeviceId
        {
            get
            {
                if (!_configurationLoaded) throw new PropertyInaccessibleException("DeviceId");
                return (string)Description.Attribute("deviceId") ?? "";
            }
        }

        public void SetCurrent() { _owner.Switch(this); }

        public void LoadConfiguration()
        {
            Async.Post(() =>
            {
                _configurationLoaded = true;
                ConfigurationLoaded?.Invoke(this, new RequestCompletedEventArgs(0));
            });
        }

        public void SendIrKey(byte key) { LastIrKey = DateTime.UtcNow; }
    }

    public class ChannelCollection : IEnumerable<Channel>
    {
        public delegate void ChannelsLoadedEventHandler(object sender, RequestCompletedEventArgs eventArgs);
        public event ChannelsLoadedEventHandler ChannelsLoaded;

        private readonly Input _input;
        private readonly List<Channel> _channels = new List<Channel>();

        internal ChannelCollection(Input input)
        {
            _input = input;
            CurrentChannelNumber = (int?)input.Description.Attribute("channel") ?? 0;
        }

        /// <summary>Zero until Load has completed.</summary>
        public int Count { get { return _channels.Count; } }
        public Channel this[int index] { get { return _channels[index]; } }
        public int IndexOf(Channel channel) { return _channels.IndexOf(channel); }
        public int CurrentChannelNumber { get; private set; }
        public Channel CurrentChannel { get { return _channels.FirstOrDefault(c => c.Number == CurrentChannelNumber); } }

        public void SwitchToChannel(int number) { CurrentChannelNumber = number; }

        public void Load()
        {
            Async.Post(() =>
            {
                if (_channels.Count == 0)
                    foreach (string number in ((string)_input.Description.Attribute("channels") ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                        _channels.Add(new Channel(this, int.Parse(number)));
                ChannelsLoaded?.Invoke(this, new RequestCompletedEventArgs(0));
            });
        }

        public IEnumerator<Channel> GetEnumerator() { return _channels.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Channel
    {
        private readonly ChannelCollection _owner;

        internal Channel(ChannelCollection owner, int number)
        {
            _owner = owner;
            Number = number;
        }

        public int Number { get; }
        public void SwitchTo() { _owner.SwitchToChannel(Number); }
    }
}
