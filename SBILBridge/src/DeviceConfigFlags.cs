/*
 * Bit masks that select groups of device configuration attributes, combined with bitwise
 * operators.
 */
namespace SBILBridge {
    using System;

    [Flags]
    public enum DeviceConfigFlags {
        SbilSbcfgMaskAll = -1,
        SbilSbcfgMaskModified = -268435457,
        /// <summary>
        /// MaskReadOnly equals AvInfo | Status | BoxCaps (0x7000000), and MaskWriteable equals the
        /// six lower groups combined (0x3fffff), so MaskValid (0x73fffff) is exactly those two
        /// together.
        /// </summary>
        SbilSbcfgMaskValid = 0x73fffff,
        SbilSbcfgMaskReadOnly = 0x7000000,
        SbilSbcfgAttrBoxCaps = 0x4000000,
        SbilSbcfgAttrStatus = 0x2000000,
        SbilSbcfgAttrAvInfo = 0x1000000,
        SbilSbcfgMaskWriteable = 0x3fffff,
        SbilSbcfgAttrAccountGuest = 0x200000,
        SbilSbcfgAttrAccountAdmin = 0x100000,
        SbilSbcfgAttrWan = 0xff000,
        SbilSbcfgAttrRouter = 0xf00,
        SbilSbcfgAttrLan = 0xfc,
        SbilSbcfgAttrIdentity = 3
    }
}
