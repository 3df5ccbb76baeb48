/*
 * Wraps a native error object as a PropSet, passing the error pointer up as a property-set pointer
 * to Interface, which stores it and calls AddRef. SBILError casts the stored pointer back to the
 * error type.
 */
namespace SBILBridge
{
    using System.Windows.Forms;

    public unsafe class Error : PropSet
    {
        #region constructors

        internal Error(
            ISMError* sbilErrorPtr) :
            base((ISMPropSet*)sbilErrorPtr)
        {
        }
        #endregion

        #region Finalizers

        private void ReleaseError()
        {
        }

        /// <summary>
        /// This class's release step runs first, and the finally block makes sure PropSet's
        /// Dispose(true) still runs if that step throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseError();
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

        #region properties

        private ISMError* SBILError
        {
            get
            {
                return (ISMError*)(GetIUnknown());
            }
        }
        #endregion
    }
}
