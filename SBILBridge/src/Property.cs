/*
 * Wraps one native property: its flag block, its value, the property set it came from and its id.
 * The constructor takes ownership of the flag and value blocks from auto-pointers. The getters
 * read raw fields: the type code from the value, the flag bits from the flag word, and the name
 * through Misc from the id. Dispose releases the value, then lets Disposable set the disposed
 * flag.
 */
namespace SBILBridge
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using SBILBridge.Defs;

    public unsafe partial class Property : Disposable
    {
        #region private members

        /// <summary>
        /// SInfo flag word at offset 0: bit 1 means modified, bit 2 read-only, bit 4 password, bit
        /// 8 auto-refresh.
        /// </summary>
        protected CSMValue.SInfo* m_sbilValueInfoPtr;
        /// <summary>
        /// Value block: its first 32-bit field is the type code read by ValueType, and the
        /// constructor zeroes its 32-bit field at offset 12.
        /// </summary>
        private CSMValue* m_sbilValuePtr;
        private ISMPropSet* m_sbilPropSetPtr;
        /// <summary>
        /// Property id returned by SbilID and used to look up Name.
        /// </summary>
        private SBILProperty m_sbilPropId;

        #endregion

        #region constructors

        /// <summary>
        /// Takes ownership of both auto-pointers: each one is set to null after its value is moved
        /// out, so the caller's destructors free nothing.
        /// </summary>
        internal Property(
            ISMPropSet* sbilPropSetPtr,
            SBILProperty propId,
            std.SInfoAutoPtr* sbilInfoRef,
            std.CSMValueAutoPtr* sbilValueRef)
        {
            CSMValue* localCSMValuePtr;

            {
                CSMValue.SInfo* localSInfoPtr;
                // The pointer is read before the auto-pointer is cleared; the other order would
                // lose the block.
                localSInfoPtr = *(CSMValue.SInfo**)sbilInfoRef;
                *(CSMValue.SInfo**)sbilInfoRef = null;
                m_sbilValueInfoPtr = localSInfoPtr;
            }
            localCSMValuePtr = *(CSMValue**)sbilValueRef;
            *(CSMValue**)sbilValueRef = null;
            m_sbilValuePtr = localCSMValuePtr;
            m_sbilPropSetPtr = sbilPropSetPtr;
            m_sbilPropId = propId;
            {
                bool isConstructorSuccessful = false;

                // This write is the only step here that can fail once both blocks have been taken
                // from the auto-pointers.
                try
                {
                    *(Int32*)((byte*)m_sbilValuePtr + 12) = 0;
                    isConstructorSuccessful = true;
                }
                finally
                {
                    // Called from the constructor, this goes straight to Disposable's
                    // Dispose(bool), which only sets the disposed flag; this class's Dispose and
                    // ReleaseValue are not run.
                    if (false == isConstructorSuccessful)
                        base.Dispose(true);
                }
            }
        }
        #endregion

        #region properties

        public SBILProperty SbilID
        {
            get
            {
                return m_sbilPropId;
            }
        }

        /// <summary>
        /// The type code is the first 32-bit field of the value. An unknown code returns null
        /// instead of throwing.
        /// </summary>
        public Type ValueType
        {
            get
            {
                var csmValuePtr = m_sbilValuePtr;
                Type processResult;

                // Example: code 3 gives typeof(String), and code 5 falls to the default case and
                // gives null.
                switch (*(Int32*)csmValuePtr)
                {
                    case 0x1:
                        processResult = typeof(Int32);
                        break;
                    case 0x2:
                        processResult = typeof(System.Array);
                        break;
                    case 0x3:
                        processResult = typeof(System.String);
                        break;
                    case 0x4:
                        // Code 4 maps to the Interface base type, not to a derived wrapper such as
                        // PropSet.
                        processResult = typeof(Interface);
                        break;
                    default:
                        processResult = null;
                        break;
                }

                return processResult;
            }
        }

        public string Name
        {
            get
            {
                // The text id is looked up again on each read; nothing is cached.
                return Misc.GetPropertyTextId(SbilID);
            }
        }

        public bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool processResult;
                uint csmValueInfoField0;

                csmValueInfoField0 = (uint)*(Int32*)m_sbilValueInfoPtr;
                // Read-only is bit 2; testing against 2 is the same as testing for a non-zero
                // result.
                if (2 == (csmValueInfoField0 & 0x2))
                    processResult = true;
                else
                    processResult = false;

                return processResult;
            }
        }

        public bool IsModified
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                uint csmValueInfoField0;

                csmValueInfoField0 = (uint)*(Int32*)this.m_sbilValueInfoPtr;
                // Example: flag word 0x3 makes IsModified and IsReadOnly true, and IsPassword and
                // IsAutoRefresh false.
                if (0 != (csmValueInfoField0 & 0x1))
                    result = true;
                else
                    result = false;

                return result;
            }
        }

        public bool IsPassword
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool processResult;
                uint csmValueInfoField0;

                csmValueInfoField0 = (uint)*(Int32*)m_sbilValueInfoPtr;
                if (0 != (csmValueInfoField0 & 0x4))
                    processResult = true;
                else
                    processResult = false;

                return processResult;
            }
        }

        public bool IsAutoRefresh
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool processResult;
                uint csmValueInfoField0;

                csmValueInfoField0 = (uint)*(Int32*)m_sbilValueInfoPtr;

                if (0 != (csmValueInfoField0 & 0x8))
                    processResult = true;
                else
                    processResult = false;

                return processResult;
            }
        }
        #endregion

        #region Finalizers

        /// <summary>
        /// The value is released before the base marks the object disposed; the finally block marks
        /// it even if the release throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // With disposing false, Disposable's DisposeIfNeeded calls the public Dispose while
            // the flag is still unset. That call comes back here with true, so ReleaseValue still
            // runs on that path.
            if (disposing)
            {
                try
                {
                    this.ReleaseValue();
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
