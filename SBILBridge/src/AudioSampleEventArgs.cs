/*
 * Carries one audio sample from native code as raw pointers: the constructor stores the format
 * block, the data block, their byte sizes and a delay value, and the read-only properties return
 * them unchanged. Only addresses are kept, never copies of the bytes, so the memory behind Header
 * and Data has to stay valid for as long as a reader uses them.
 */
namespace SBILBridge
{
    using System;

    internal unsafe class AudioSampleEventArgs : IDisposable
    {
        #region constructors

        public AudioSampleEventArgs(
            void* formatPtr,
            uint formatSize,
            byte* dataPtr,
            uint dataSize,
            uint delay)
        {
            // Storing the pointers rather than copying the bytes means later changes to the native
            // buffers show through the properties.
            m_formatPtr = formatPtr;
            m_formatSize = formatSize;
            m_dataPtr = dataPtr;
            m_dataSize = dataSize;
            m_delay = delay;
        }

        #endregion

        private void ReleaseSample()
        {
        }

        #region properties

        public void* Header
        {
            get
            {
                return m_formatPtr;
            }
        }

        public uint HeaderSize
        {
            get
            {
                return m_formatSize;
            }
        }

        public byte* Data
        {
            get
            {
                return m_dataPtr;
            }
        }

        public uint DataSize
        {
            get
            {
                return m_dataSize;
            }
        }

        public uint Delay
        {
            get
            {
                return m_delay;
            }
        }
        #endregion

        #region private members
        private readonly void* m_formatPtr;
        private readonly uint m_formatSize;
        private readonly byte* m_dataPtr;
        private readonly uint m_dataSize;
        private readonly uint m_delay;
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(
            bool disposing)
        {
            if (disposing)
            {
                this.ReleaseSample();
            }
        }

        /// <summary>
        /// Runs the virtual Dispose with true so a derived override can do its cleanup, then tells
        /// the garbage collector not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
