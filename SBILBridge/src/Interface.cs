/*
 * Wraps a native interface pointer for managed callers: the constructor stores the pointer and
 * calls AddRef, GetIUnknown hands the raw pointer to subclasses that cast it to their own type,
 * and IsEqual compares two wrappers by that pointer. Disposal calls ReleaseInterface and then
 * marks the object disposed through Disposable.
 */
namespace SBILBridge
{
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public unsafe partial class Interface : Disposable
    {
        #region public methods

        [return: MarshalAs(UnmanagedType.I1)]
        public bool IsEqual(
            Interface other)
        {
            bool localResult;

            // A null argument is never equal; otherwise equality is by native pointer, so two
            // distinct wrapper objects around the same native object compare equal.
            if (null == other)
                localResult = false;
            else if (this.GetIUnknown() == other.GetIUnknown())
                localResult = true;
            else
                localResult = false;

            return localResult;
        }

        #endregion
    }
}

namespace SBILBridge
{
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public unsafe partial class Interface
    {
        #region private members

        private IUnknown* m_interfacePtr;

        #endregion

        #region constructors

        internal Interface(
            IUnknown* interfacePtr)
        {
            m_interfacePtr = interfacePtr;

            bool isConstructorSuccessful;

            isConstructorSuccessful = false;
            try
            {
                this.AddRef();
                isConstructorSuccessful = true;
            }
            finally
            {
                // If AddRef throws, the base is marked disposed before the exception leaves the
                // constructor.
                if (false == isConstructorSuccessful)
                    base.Dispose(true);
            }
        }
        #endregion

        #region internal methods

        internal IUnknown* GetIUnknown()
        {
            return m_interfacePtr;
        }
        #endregion

        #region Finalizers

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseInterface();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
        #endregion
    }
}
