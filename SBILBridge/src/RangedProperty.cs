/*
 * A Property that also exposes an integer range, read from the value-info data held by the base
 * class. It adds no state of its own, so its Dispose only forwards to the base.
 */
namespace SBILBridge {
    using SBILBridge.Defs;
    using System.Runtime.InteropServices;

    public class RangedProperty : Property {
        internal unsafe RangedProperty(ISMPropSet* sbilPropSetPtr, SBILProperty propId, std.SInfoAutoPtr* sbilInfoRef, std.CSMValueAutoPtr* sbilValueRef) : base(sbilPropSetPtr, propId, sbilInfoRef, sbilValueRef) {
        }

        private void ReleaseManaged() {
        }

        /// <summary>
        /// Reads the int at byte offset 4 of the base's value-info block; MaxRange reads offset 8,
        /// so the two bounds sit side by side.
        /// </summary>
        public unsafe int MinRange {
            get {
                return *((int*) (((sbyte*) this.m_sbilValueInfoPtr) + 4));
            }
        }

        public unsafe int MaxRange {
            get {
                return *((int*) (((sbyte*) this.m_sbilValueInfoPtr) + 8));
            }
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool _disposing) {
            if (_disposing)
            {
                try
                {
                    this.ReleaseManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
