/*
 * Base class that records whether disposal has happened: the flag starts false in the constructor
 * and is set by Dispose(true). Interface and the wrappers built on it override Dispose(bool), run
 * their own release step and then call this version, so the flag is set after every layer has run.
 */
namespace SBILBridge
{
    using System;

    public abstract class Disposable : IDisposable
    {
        #region private members

        public static Core m_corePtr;
        private bool m_isDisposed;

        #endregion

        #region constructors

        protected Disposable()
        {
            m_isDisposed = false;
        }

        #endregion

        #region IDisposable Members

        private void SetDisposed()
        {
            m_isDisposed = true;
        }

        private void DisposeIfNeeded()
        {
            if (!m_isDisposed)
                this.Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.SetDisposed();
            else
                this.DisposeIfNeeded();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
