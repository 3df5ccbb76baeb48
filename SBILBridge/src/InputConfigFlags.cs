/*
 * Bit masks passed to Input's LoadConfig and SaveConfig; the five attribute groups together cover
 * 0x3fffff, which lies inside MaskValid.
 */
namespace SBILBridge {
    using System;

    [Flags]
    public enum InputConfigFlags {
        SbilInputAttrMaskAll = -1,
        SbilInputAttrMaskModified = -268435457,
        SbilInputAttrMaskValid = 0xfffffff,
        SbilInputAttrAudioCtrl = 0x300000,
        SbilInputAttrVideoCtrl = 0xf0000,
        SbilInputAttrChannels = 0xc000,
        SbilInputAttrIrKeyMap = 0x3000,
        SbilInputAttrInput = 0xfff
    }
}
