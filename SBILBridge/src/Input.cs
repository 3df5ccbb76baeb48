/*
 * Wraps a native input interface as a property set and relays events from an SBILEventTranslator
 * it owns to AsyncEvent subscribers. The constructor subscribes to the translator. Dispose
 * releases the translator and then the base property set, and finally blocks make sure the base is
 * released even when an earlier step throws. KeyInfo and KeyCollection build a native array of
 * 8-byte key records, which the collection owns and frees. ChannelInfo copies one native channel
 * record into managed fields.
 */
namespace SBILBridge {
    using SBILBridge.Defs;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class Input : PropSet, IConfigurable<InputConfigFlags> {
        /// <summary>
        /// Backing delegate for AsyncEvent; it is null while there are no subscribers, and each add
        /// or remove replaces it with a new delegate rather than changing it.
        /// </summary>
        private AsyncEventHandler m_asyncEvent;

        /// <summary>
        /// Created with the object and disposed in Dispose(true); the constructor binds its
        /// SBILAsyncEvent to OnSBILEvent.
        /// </summary>
        private SBILEventTranslator m_sbilEventTranslatorPtr = new SBILEventTranslator();

        internal unsafe Input(ISBInput* interfacePtr) : base((ISMPropSet*) interfacePtr) {
            // Stays false unless the subscription finishes, so the finally block can tell a
            // constructor that threw from one that succeeded.
            bool isConstructorSuccessful = false;
            try
            {
                this.m_sbilEventTranslatorPtr.SBILAsyncEvent += new SBILEventTranslator.SBILAsyncEventHandler(this.OnSBILEvent);
                isConstructorSuccessful = true;
            }
            finally
            {
                // When the constructor throws, no caller ever gets a reference to dispose, so the
                // base property set is released here before the exception propagates.
                if (!isConstructorSuccessful)
                {
                    base.Dispose(true);
                }
            }
        }

        private void ReleaseEventTranslator() {
            IDisposable disposable = this.m_sbilEventTranslatorPtr;
            if (disposable != null) {
                disposable.Dispose();
            }
        }

        public virtual event AsyncEventHandler AsyncEvent {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot
            // overwrite each other's Combine or Remove result.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_asyncEvent = (AsyncEventHandler) Delegate.Combine(this.m_asyncEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_asyncEvent = (AsyncEventHandler) Delegate.Remove(this.m_asyncEvent, value);
            }
        }

        /// <summary>
        /// Copies the delegate into a local once, so a remove on another thread between the null
        /// check and the call cannot make the call hit null.
        /// </summary>
        [SpecialName]
        protected virtual void raise_AsyncEvent(SBILEventArgs eventArgsPtr) {
            AsyncEventHandler asyncEvent = this.m_asyncEvent;
            if (asyncEvent != null)
            {
                asyncEvent(eventArgsPtr);
            }
        }

        /// <summary>
        /// Casts the interface pointer stored by the base class back to the ISBInput type that was
        /// passed to the constructor.
        /// </summary>
        private unsafe ISBInput* SBILInput {
            get {
                return (ISBInput*) this.GetIUnknown();
            }
        }

        /// <summary>
        /// Receives translator events and invokes the same subscriber list as raise_AsyncEvent,
        /// using the same local copy to guard against a concurrent remove.
        /// </summary>
        private void OnSBILEvent(SBILEventArgs eventArgsPtr) {
            AsyncEventHandler asyncEvent = this.m_asyncEvent;
            if (asyncEvent != null)
            {
                asyncEvent(eventArgsPtr);
            }
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool _disposing) {
            if (_disposing)
            {
                try
                {
                    // Runs inside try so that the finally block still releases the base property
                    // set if the translator's Dispose throws.
                    this.ReleaseEventTranslator();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On this path only the base is released; the translator, which is a managed
                // object, is left untouched.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// One key press for a KeyCollection: a key byte and an int delay, which is 0 when the
        /// one-argument constructor is used. Add copies both values, so later edits to a KeyInfo do
        /// not reach the collection.
        /// </summary>
        public class KeyInfo {
            private byte m_key;
            private int m_delay;

            public KeyInfo(byte key, int delay) {
                this.m_key = key;
                this.m_delay = delay;
            }

            public KeyInfo(byte key) {
                this.m_key = key;
                this.m_delay = 0;
            }

            public byte Key {
                get {
                    return this.m_key;
                }
                set {
                    this.m_key = value;
                }
            }

            public int Delay {
                get {
                    return this.m_delay;
                }
                set {
                    this.m_delay = value;
                }
            }
        }

        /// <summary>
        /// Owns a native buffer of SKeyInfo records; m_keysPtr stays null and m_keyCount stays 0
        /// until the first Add.
        /// </summary>
        public class KeyCollection : IDisposable {
            private unsafe ISBInput.SKeyInfo* m_keysPtr;
            private uint m_keyCount;

            public unsafe KeyCollection() {
                this.m_keysPtr = null;
                this.m_keyCount = 0;
            }

            private void ReleaseManaged() {
                this.FreeKeys();
            }

            /// <summary>
            /// Clearing the pointer and the count after the delete leaves the collection empty, so
            /// a later Add starts a new buffer instead of copying freed memory.
            /// </summary>
            private unsafe void FreeKeys() {
                Module.operator_delete(this.m_keysPtr);
                this.m_keysPtr = null;
                this.m_keyCount = 0;
            }

            public unsafe void Add(Input.KeyInfo key) {
                ISBInput.SKeyInfo* keysPtr;
                // Each Add reallocates the buffer to exactly one more 8-byte record. Example with
                // two keys already stored: len is 3, 24 bytes are allocated, the old 16 bytes are
                // copied, and the new key is written at offset 16 with its delay at offset 20.
                uint len = this.m_keyCount + 1;
                keysPtr = (ISBInput.SKeyInfo*) Module.operator_new(len * 8);
                // On the first Add there is no old buffer, so nothing is copied or freed.
                if (this.m_keysPtr != null)
                {
                    Module.memcpy(keysPtr, this.m_keysPtr, this.m_keyCount * 8);
                    Module.operator_delete(this.m_keysPtr);
                }
                // Record layout: the key byte is at offset 0 and the delay int at offset 4; bytes
                // 1 through 3 are never written.
                byte* entryPtr = ((byte*) keysPtr) + (this.m_keyCount * 8);
                *entryPtr = key.Key;
                *((int*) (entryPtr + 4)) = key.Delay;
                this.m_keyCount = len;
                this.m_keysPtr = keysPtr;
            }

            public int Count {
                get {
                    return (int) this.m_keyCount;
                }
            }

            /// <summary>
            /// Points into the collection's own buffer, which the next Add or Dispose frees, so the
            /// pointer must not be kept past either call.
            /// </summary>
            internal unsafe ISBInput.SKeyInfo* Keys {
                get {
                    return this.m_keysPtr;
                }
            }

            /// <summary>
            /// Both paths free the native buffer, because it is unmanaged memory that needs freeing
            /// either way.
            /// </summary>
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool _disposing) {
                if (_disposing)
                {
                    this.ReleaseManaged();
                }
                else
                {
                    this.FreeKeys();
                }
            }

            public void Dispose() {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        public class ChannelInfo {
            private int m_size;
            private int m_flags;
            private int m_number;
            private float m_frequency;
            private int m_programNumber;
            private string m_programNamePtr;

            internal unsafe ChannelInfo(ISBInput.SChannelInfo* channelInfoRef) {
                this.m_size = (int) channelInfoRef->dwSize;
                this.m_flags = (int) channelInfoRef->dwFlags;
                this.m_number = channelInfoRef->lNumber;
                this.m_frequency = channelInfoRef->fFrequency;
                this.m_programNumber = channelInfoRef->lProgramNumber;
                // The name is copied into a managed string, so the object keeps no reference to
                // the native record once constructed.
                this.m_programNamePtr = new string(channelInfoRef->szProgramName);
            }

            /// <summary>
            /// True when the flag value 1 is clear; IsDigital and IsEncrypted test the values 2 and
            /// 4 the same way. Example: flags 6 gives IsIncluded true, IsDigital false and
            /// IsEncrypted false.
            /// </summary>
            public bool IsIncluded {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return (this.m_flags & 1) == 0;
                }
            }

            public bool IsDigital {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return (this.m_flags & 2) == 0;
                }
            }

            public bool IsEncrypted {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return (this.m_flags & 4) == 0;
                }
            }

            public int Number {
                get {
                    return this.m_number;
                }
            }

            public float Frequency {
                get {
                    return this.m_frequency;
                }
            }

            public int ProgramNumber {
                get {
                    return this.m_programNumber;
                }
            }

            public string ProgramName {
                get {
                    return this.m_programNamePtr;
                }
            }
        }
    }
}
