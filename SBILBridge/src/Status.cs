/*
 * Wraps a native status object. The pointer is passed up as a property set through PropSet to
 * Interface, and SBILStatus casts the stored pointer back to the status type for subclasses.
 */
namespace SBILBridge
{
    using System.Windows.Forms;

    public unsafe class Status : PropSet
    {
        #region constructors

        internal Status(
            ISMStatus* sbilStatusPtr) :
            base((ISMPropSet*)sbilStatusPtr)
        {
        }
        #endregion

        #region Finalizers

        private void ReleaseStatus()
        {
        }

        /// <summary>
        /// This class's release step runs first, and the finally block makes sure PropSet's
        /// Dispose(true) is reached even if that step throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseStatus();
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

        protected ISMStatus* SBILStatus
        {
            get
            {
                return (ISMStatus*)(GetIUnknown());
            }
        }
        #endregion
    }
}
