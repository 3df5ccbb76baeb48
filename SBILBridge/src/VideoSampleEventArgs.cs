/*
 * Wraps one video frame, built from a bitmap header, a data pointer and a size, as a
 * VideoSampleData that this object owns. ReleaseFrameObject hands the frame to the caller and
 * clears the field, so a later Dispose does not dispose it; otherwise Dispose(true) disposes the
 * frame.
 */
namespace SBILBridge {
    using System;
    using System.Runtime.InteropServices;

    internal class VideoSampleEventArgs : IDisposable {
        private VideoSampleData m_framePtr;

        internal unsafe VideoSampleEventArgs(tagBITMAPINFOHEADER* headerPtr, byte* dataPtr, uint dataSize) {
            // The frame is created in the constructor, so m_framePtr is non-null until
            // ReleaseFrameObject runs.
            this.m_framePtr = new VideoSampleData(headerPtr, dataPtr, dataSize);
        }

        private void ReleaseFrame() {
            IDisposable disposable = this.m_framePtr;
            if (disposable != null) {
                disposable.Dispose();
            }
        }

        internal VideoSampleData ReleaseFrameObject() {
            VideoSampleData retVal = this.m_framePtr;
            this.m_framePtr = null;
            return retVal;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool _disposing) {
            if (_disposing)
            {
                this.ReleaseFrame();
            }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
