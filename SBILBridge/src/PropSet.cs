/*
 * Treats a native property-set pointer as the general interface pointer that Interface stores and
 * calls AddRef on, and lets subclasses read it back typed as a property set through SBILPropSet.
 * Disposal runs this class's release step and then chains up to Interface.
 */
namespace SBILBridge
{
    using System.Windows.Forms;

    public unsafe class PropSet : Interface
    {
        #region constructors

        internal PropSet(
            ISMPropSet* sbilPropSetPtr) :
            base((IUnknown*)sbilPropSetPtr)
        {
        }

        #endregion

        #region Finalizers

        private void ReleasePropSet()
        {
        }

        /// <summary>
        /// The finally block makes sure Interface's Dispose(true) runs even if this class's release
        /// step throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleasePropSet();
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

        protected ISMPropSet* SBILPropSet
        {
            get
            {
                return (ISMPropSet*)(GetIUnknown());
            }
        }
        #endregion
    }
}
