/*
 * Carries a renderer event ID and, when the native side reports one, an Error that wraps the
 * native error pointer. This object owns the Error and disposes it in Dispose(true), unless
 * ReleaseErrorObject has already handed it off.
 */
namespace SBILBridge {
    using System;
    using System.Runtime.InteropServices;

    internal class RendererEventArgs : IDisposable {
        private uint m_eventId;
        private Error m_errorPtr;

        public unsafe RendererEventArgs(uint eventId, ISMError* sbilErrorPtr) {
            this.m_eventId = eventId;
            this.m_errorPtr = null;
            // A null native error leaves m_errorPtr null, so ReleaseErrorObject returns null for
            // events that carry no error.
            if (sbilErrorPtr != null)
            {
                this.m_errorPtr = new Error(sbilErrorPtr);
            }
        }

        private void ReleaseError() {
            IDisposable disposable = this.m_errorPtr;
            if (disposable != null) {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Transfers ownership: clearing the field means a later Dispose will not dispose the Error
        /// the caller now holds.
        /// </summary>
        public Error ReleaseErrorObject() {
            Error retVal = this.m_errorPtr;
            this.m_errorPtr = null;
            return retVal;
        }

        public uint EventId {
            get {
                return this.m_eventId;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool _disposing) {
            if (_disposing)
            {
                // With false, nothing is released.
                this.ReleaseError();
            }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
