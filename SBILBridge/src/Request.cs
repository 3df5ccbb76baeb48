/*
 * Wraps a native request object. The pointer is passed up as a property set through PropSet to
 * Interface, and SBILRequest casts the stored pointer back to the request type for subclasses.
 */
namespace SBILBridge
{
    using System.Windows.Forms;

    public unsafe class Request : PropSet
    {
        #region constructors

        internal Request(
            ISMRequest* sbilRequestPtr) :
            base((ISMPropSet*)sbilRequestPtr)
        {
        }
        #endregion

        #region Finalizers

        private void ReleaseRequest()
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
                    this.ReleaseRequest();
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

        protected ISMRequest* SBILRequest
        {
            get
            {
                return (ISMRequest*)(GetIUnknown());
            }
        }
        #endregion
    }
}
