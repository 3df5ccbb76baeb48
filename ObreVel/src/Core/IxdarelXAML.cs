/*
 * Mirrors the state of one Ixdarel device in dependency properties that the UI can bind to. The
 * constructor subscribes to the device's open, close, video-lock and input-switch events, which
 * keep IsOpened, IsNotSupportedVideoResolution and IsNotVideoSignal current; UpdateProperties
 * copies a full snapshot on demand. LoadInputs asks each input to load its configuration, and
 * Input_ConfigurationLoaded counts the completions, raising InputsLoaded once the counts match
 * while the session is open. The open and close handlers marshal through the Dispatcher, since a
 * dependency property can only be set on the thread that owns the object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using SlingSDK.Core;
using SlingSDK.Requests;
using ObreVel.Managers;

namespace ObreVel.Core
{
    /// <summary>
    /// Wraps a Ixdarel as dependency properties so the UI can bind to its state.
    /// </summary>
    public class IxdarelXAML : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so the bool properties start false and the string
        /// properties start null until UpdateProperties or an event handler sets them.
        /// </summary>
        public static DependencyProperty IsStreamingProperty = DependencyProperty.Register("IsStreaming", typeof(bool), typeof(IxdarelXAML));
        public static DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(string), typeof(IxdarelXAML));
        public static DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(string), typeof(IxdarelXAML));
        public static DependencyProperty IsInProfileProperty = DependencyProperty.Register("IsInProfile", typeof(bool), typeof(IxdarelXAML));
        public static DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(IxdarelXAML));
        public static DependencyProperty IsLocalProperty = DependencyProperty.Register("IsLocal", typeof(bool), typeof(IxdarelXAML));
        public static DependencyProperty AliasProperty = DependencyProperty.Register("Alias", typeof(string), typeof(IxdarelXAML));
        public static DependencyProperty FinderIDProperty = DependencyProperty.Register("FinderID", typeof(string), typeof(IxdarelXAML));
        public static DependencyProperty ImageNameProperty = DependencyProperty.Register("ImageName", typeof(string), typeof(IxdarelXAML));
        /// <summary>
        /// Holds one of the SemiBoolean string values rather than a bool, so the UI can tell true,
        /// false and unknown apart.
        /// </summary>
        public static DependencyProperty IsNotVideoSignalProperty = DependencyProperty.Register("IsNotVideoSignal", typeof(string), typeof(IxdarelXAML));
        public static DependencyProperty IsNotSupportedVideoResolutionProperty = DependencyProperty.Register("IsNotSupportedVideoResolution", typeof(bool), typeof(IxdarelXAML));

        public delegate void IxdarelInputsLoadedEventHandler(object sender);
        private delegate void EventDelegate();
        /// <summary>
        /// Backing field for the InputsLoaded event; OnInputsLoaded invokes it directly.
        /// </summary>
        private IxdarelInputsLoadedEventHandler InputsLoadedEvent;

        /// <summary>
        /// public variables
        /// </summary>

        public bool IsForcePlay = false;

        /// <summary>
        /// Ixdarel
        /// </summary>
        private Ixdarel _ixdarel;

        /// <summary>
        /// Ixdarel
        /// </summary>
        public Ixdarel Ixdarel { get { return _ixdarel; } }

        /// <summary>
        /// Number of inputs whose LoadConfiguration call did not throw in the latest LoadInputs
        /// run.
        /// </summary>
        private int _inputsToLoad;
        /// <summary>
        /// Completions counted by Input_ConfigurationLoaded; InputsLoaded fires on the completion
        /// that makes this equal to _inputsToLoad.
        /// </summary>
        private int _inputsLoaded;

        /// <summary>
        /// IsStreaming
        /// </summary>
        public bool IsStreaming
        {
            get
            {
                return (bool)GetValue(IsStreamingProperty);
            }
            set
            {
                SetValue(IsStreamingProperty, value);
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get
            {
                return (string)GetValue(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            get
            {
                return (string)GetValue(StatusProperty);
            }
            set
            {
                SetValue(StatusProperty, value);
            }
        }

        /// <summary>
        /// IsInProfile
        /// </summary>
        public bool IsInProfile
        {
            get
            {
                return (bool)GetValue(IsInProfileProperty);
            }
            set
            {
                SetValue(IsInProfileProperty, value);
            }
        }

        /// <summary>
        /// IsOpened
        /// </summary>
        public bool IsOpened
        {
            get
            {
                return (bool)GetValue(IsOpenedProperty);
            }
            set
            {
                SetValue(IsOpenedProperty, value);
            }
        }

        /// <summary>
        /// IsLocal
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return (bool)GetValue(IsLocalProperty);
            }
            set
            {
                SetValue(IsLocalProperty, value);
            }
        }

        /// <summary>
        /// Alias
        /// </summary>
        public string Alias
        {
            get
            {
                return (string)GetValue(AliasProperty);
            }
            set
            {
                SetValue(AliasProperty, value);
            }
        }

        /// <summary>
        /// FinderID
        /// </summary>
        public string FinderID
        {
            get
            {
                return (string)GetValue(FinderIDProperty);
            }
            set
            {
                SetValue(FinderIDProperty, value);
            }
        }

        /// <summary>
        /// ImageName
        /// </summary>
        public string ImageName
        {
            get
            {
                return (string)GetValue(ImageNameProperty);
            }
            set
            {
                SetValue(ImageNameProperty, value);
            }
        }

        /// <summary>
        /// IsNotVideoSignal
        /// </summary>
        public string IsNotVideoSignal
        {
            get
            {
                return (string)GetValue(IsNotVideoSignalProperty);
            }
            set
            {
                SetValue(IsNotVideoSignalProperty, value);
            }
        }

        /// <summary>
        /// IsNotSupportedVideoResolution
        /// </summary>
        public bool IsNotSupportedVideoResolution
        {
            get
            {
                return (bool)GetValue(IsNotSupportedVideoResolutionProperty);
            }
            set
            {
                SetValue(IsNotSupportedVideoResolutionProperty, value);
            }
        }

        /// <summary>
        /// A null ixdarel throws ObreVelException before any event is subscribed. Nothing here
        /// removes the handlers, so they stay attached for the life of the device object.
        /// </summary>
        public IxdarelXAML(Ixdarel ixdarel)
        {
            _ixdarel = ixdarel;

            if (ixdarel == null)
                throw new ObreVelException();

            ixdarel.DeviceOpened += new Ixdarel.DeviceOpenedEventHandler(Ixdarel_DeviceOpened);
            ixdarel.DeviceClosed += new Ixdarel.DeviceClosedEventHandler(Ixdarel_DeviceClosed);
            ixdarel.VideoLockChanged += new Ixdarel.VideoLockChangedEventHandler(Ixdarel_VideoLockChange);

            ixdarel.Inputs.CurrentInputSwitched += new SlingSDK.Core.InputCollection.CurrentInputSwitchedEventHandler(Inputs_CurrentInputSwitched);
        }

        public void LoadInputs()
        {
            // This checks the IsOpened property, which UpdateProperties or Ixdarel_DeviceOpened
            // set, not a live query of the session. When it is false the call does nothing and
            // InputsLoaded is not raised.
            if (IsOpened)
            {
                // Counters reset so a second call starts a new count. A callback left from an
                // earlier run still adds to the new count, once per input, since the handler is
                // attached only once.
                _inputsToLoad = 0;
                _inputsLoaded = 0;

                foreach (SlingSDK.Core.Input input in Ixdarel.Inputs)
                {
                    // Counted before LoadConfiguration, so a load that completes at once still
                    // sees the full total when it finishes. A load that throws is swallowed and
                    // uncounted, so InputsLoaded still fires for the other inputs.
                    _inputsToLoad++;

                    // Removing before adding keeps a single subscription per input across repeated
                    // calls. Delegates for the same method and target compare equal, so the new
                    // instance removes the old one.
                    input.ConfigurationLoaded -= new SlingSDK.Core.Input.ConfigurationLoadedEventHandler(Input_ConfigurationLoaded);
                    input.ConfigurationLoaded += new SlingSDK.Core.Input.ConfigurationLoadedEventHandler(Input_ConfigurationLoaded);
                    try
                    {
                        input.LoadConfiguration();
                    }
                    catch
                    {
                        _inputsToLoad--;
                        input.ConfigurationLoaded -= new SlingSDK.Core.Input.ConfigurationLoadedEventHandler(Input_ConfigurationLoaded);
                    }
                }
            }
        }


        public void IxdarelSessionClose()
        {

            // Both session methods swallow any exception, so a failed close or open is silent.
            // IsOpened changes only when the device raises DeviceClosed or DeviceOpened, or when
            // UpdateProperties runs.
            try
            {
                if (_ixdarel.Session.IsOpened == true)
                {
                    _ixdarel.Session.Close();
                }
            }
            catch
            {
            }
        }

        public void IxdarelSessionOpen()
        {

            try
            {
                if (_ixdarel.Session.IsOpened == false)
                {
                    _ixdarel.Session.Open();
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// This method sets dependency properties, so it must run on this object's dispatcher
        /// thread. Only reading the type is guarded: if the read throws, Type becomes not
        /// specified, while a value outside the four known kinds becomes Unknown. Failures in the
        /// later reads propagate to the caller.
        /// </summary>
        public void UpdateProperties()
        {
            try
            {
                switch (_ixdarel.Type)
                {
                    case IxdarelType.AV:
                        Type = "AV";
                        break;
                    case IxdarelType.Classic:
                        Type = "Classic";
                        break;
                    case IxdarelType.Pro:
                        Type = "Pro";
                        break;
                    case IxdarelType.Tuner:
                        Type = "Tuner";
                        break;
                    default:
                        Type = "Unknown";
                        break;
                }
            }
            catch
            {
                Type = "not specified";
            }

            
            Alias = _ixdarel.Alias;
            FinderID = (string)_ixdarel.FinderId;
            IsInProfile = _ixdarel.IsInProfile;
            IsLocal = _ixdarel.IsLocal;
            // This value is read from the live session, unlike the cached property that LoadInputs
            // checks.
            IsOpened = _ixdarel.Session.IsOpened;
            switch (_ixdarel.Status)
            {
                // Only two statuses are mapped, with AlreadyInUse shown as Busy; every other
                // status becomes Unknown.
                case IxdarelStatus.AlreadyInUse:
                    Status = "Busy";
                    break;
                case IxdarelStatus.Available:
                    Status = "Available";
                    break;
                default:
                    Status = "Unknown";
                    break;
            }
        }

        /// <summary>
        /// Subscribers are stored in InputsLoadedEvent, which OnInputsLoaded invokes when every
        /// counted input has finished loading.
        /// </summary>
        public event IxdarelInputsLoadedEventHandler InputsLoaded
        {
            //From MSDN, http://msdn.microsoft.com/en-us/library/hf3d122k.aspx
            //When you use this keyword (MethodImplOptions), it will generate code to lock the event before calling it. 
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                InputsLoadedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                InputsLoadedEvent -= value;
            }
        }

        void Inputs_CurrentInputSwitched(object sender, SlingSDK.Core.CurrentInputSwitchedEventArgs eventArgs)
        {
            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Inputs_CurrentInputSwitched - Enter");

            // The new input's video state is not yet known, so the flag is reset to the unknown
            // value until the next video-lock change.
            IsNotVideoSignal = SemiBoolean.__Null;

            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Inputs_CurrentInputSwitched - Leave");
        }


        void Input_ConfigurationLoaded(object sender, RequestCompletedEventArgs eventArgs)
        {
            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Input_ConfigurationLoaded - Enter");

            // For example, three inputs loaded without error give _inputsToLoad 3. The callbacks
            // raise _inputsLoaded to 1, 2 and 3, and only the third raises InputsLoaded, provided
            // the session is open then. Detaching from the sender means a second completion from
            // the same input is not counted until LoadInputs attaches the handler again.
            _inputsLoaded++;

            (sender as SlingSDK.Core.Input).ConfigurationLoaded -= Input_ConfigurationLoaded;

            if ((_inputsToLoad == _inputsLoaded) && (Ixdarel != null) && (Ixdarel.Session.IsOpened))
            {
                OnInputsLoaded();
            }

            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Input_ConfigurationLoaded - Leave");
        }

        void Ixdarel_VideoLockChange(object sender, VideoLockChangeEventArgs eventArgs)
        {
            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Ixdarel_VideoLockChange - Enter");

            // Only NotLocked and Locked change the flag; any other lock state leaves the previous
            // value.
            if (eventArgs.VideoLockState == VideoLockState.NotLocked)
            {
                IsNotVideoSignal = SemiBoolean.__True;
            }

            if (eventArgs.VideoLockState == VideoLockState.Locked)
            {
                IsNotVideoSignal = SemiBoolean.__False;
            }

            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Ixdarel_VideoLockChange - Leave");
        }

        void Ixdarel_DeviceClosed(object sender, BaseEventArgs eventArgs)
        {
            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Ixdarel_DeviceClosed - Enter");


            // Invoke runs the update on the dispatcher thread and blocks the device's thread until
            // it finishes, so IsOpened is false by the time this handler returns.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new EventDelegate(delegate()
            {
                IsOpened = false;
            }));
            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Ixdarel_DeviceClosed - Leave");
        }

        void Ixdarel_DeviceOpened(object sender, BaseEventArgs eventArgs)
        {
            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Ixdarel_DeviceOpened - Enter");

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new EventDelegate(delegate()
            {
                // A newly opened device starts with the unsupported-resolution flag cleared.
                IsNotSupportedVideoResolution = false;
                IsOpened = true;
            }));

            SBILBridge.Debug.WriteTraceInformation(0, "[ObreVel] " + "Ixdarel_DeviceOpened - Leave");
        }

        private void OnInputsLoaded()
        {
            if (InputsLoadedEvent != null)
                InputsLoadedEvent(this);
        }
    }

}
