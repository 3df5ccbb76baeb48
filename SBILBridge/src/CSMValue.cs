/*
 * Gives the 16-byte native value struct its copy and destroy operations by raw offsets. op_Assign
 * copies the Int32 words at offsets 0, 8 and 12, zeroes offset 4, and then passes the source's
 * data pointer from offset 4 to CSMValue_SetData; Destroy clears that data by passing null to the
 * same setter.
 */
#pragma warning disable 809

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 0x10)]
[NativeCppClass]
[MiscellaneousBits(0x40)]
[DebugInfoInPDB]
public unsafe partial struct CSMValue
{
    #region constructors

    [SpecialName]
    public static void op_Assign(
        CSMValue* target,
        CSMValue* source)
    {
        *(Int32*)target = *(Int32*)source;
        *(Int32*)((byte*)target + 4) = 0;
        *(Int32*)((byte*)target + 8) = *(Int32*)((byte*)source + 8);
        *(Int32*)((byte*)target + 12) = *(Int32*)((byte*)source + 12);
        Module.CSMValue_SetData(target, *(void**)((byte*)source + 4));
    }
    #endregion

    #region destructors

    [SpecialName]
    public static void Destroy(
        CSMValue* this_)
    {
        Module.CSMValue_SetData(this_, null);
    }
    #endregion
}
