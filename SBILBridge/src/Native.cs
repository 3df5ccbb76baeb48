#pragma warning disable 809

// Native layouts: the SBIL library's interfaces (a vtable pointer first, IUnknown's three methods
// in slots 0-2) and the bridge's own native callback objects.

using System;
using System.Runtime.InteropServices;
using SBILBridge;

internal unsafe struct IUnknown
{
    public void** lpVtbl;

    internal static uint AddRef(IUnknown* this_)
    {
        return ((delegate* unmanaged[Stdcall]<IUnknown*, uint>)this_->lpVtbl[1])(this_);
    }

    internal static uint Release(IUnknown* this_)
    {
        return ((delegate* unmanaged[Stdcall]<IUnknown*, uint>)this_->lpVtbl[2])(this_);
    }

    /// <summary>
    /// Calls the method in the given slot that takes one value and hands back a request.
    /// </summary>
    internal static int CallForRequest(IUnknown* this_, int slot, uint value, ISMRequest** requestPtr)
    {
        return ((delegate* unmanaged[Stdcall]<IUnknown*, uint, ISMRequest**, int>)this_->lpVtbl[slot])(this_, value, requestPtr);
    }
}

public unsafe struct ISMPropSet { public void** lpVtbl; }

public unsafe struct ISMRequest { public void** lpVtbl; }

public unsafe struct ISMStatus { public void** lpVtbl; }

internal unsafe struct ISMError { public void** lpVtbl; }

internal unsafe struct ISMProfileNode { public void** lpVtbl; }

internal unsafe struct IDebugLog { public void** lpVtbl; }

internal unsafe struct ISBStream { public void** lpVtbl; }

internal unsafe struct ISMRenderNotify { public void** lpVtbl; }

internal unsafe struct ISBIL
{
    public void** lpVtbl;

    /// <summary>
    /// Slot 3: hands the library the sink that receives its notifications.
    /// </summary>
    internal static int SetNotifySink(ISBIL* this_, ISMNotify* notifyPtr)
    {
        return ((delegate* unmanaged[Stdcall]<ISBIL*, ISMNotify*, int>)this_->lpVtbl[3])(this_, notifyPtr);
    }
}

/// <summary>
/// Slot 3 loads the configuration, slot 4 saves it; both hand back a request.
/// </summary>
internal unsafe struct ISBDevice { public void** lpVtbl; }

internal unsafe struct ISBInput
{
    public void** lpVtbl;

    public struct SKeyInfo
    {
        public byte key;
        public int delay;
    }

    public struct SChannelInfo
    {
        public uint dwSize;
        public uint dwFlags;
        public int lNumber;
        public float fFrequency;
        public int lProgramNumber;
        public fixed char szProgramName[64];
    }
}

/// <summary>
/// Slot 3 starts the renderer and hands back a request.
/// </summary>
internal unsafe struct ISMRender { public void** lpVtbl; }

internal unsafe struct ISMNotify
{
    public void** lpVtbl;

    public struct SParams
    {
        public void* pSource;
        public uint uCode;
        public void* pParam;
        public uint uParam;
        public void* sbilDataPtr;
    }
}

/// <summary>
/// Slot 3 gives the buffer that holds the data.
/// </summary>
internal unsafe struct ISMData
{
    public void** lpVtbl;

    internal static void* GetBuffer(ISMData* this_)
    {
        return ((delegate* unmanaged[Stdcall]<ISMData*, void*>)this_->lpVtbl[3])(this_);
    }
}

internal struct _GUID { }

internal struct tagBITMAPINFOHEADER
{
    public uint biSize;
    public int biWidth;
    public int biHeight;
    public ushort biPlanes;
    public ushort biBitCount;
}

public unsafe partial struct CSMValue
{
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    public struct SInfo
    {
        public uint dwFlags;
        public int lMinRange;
        public int lMaxRange;
        public uint nCount;
        public int* pEnumValues;
    }
}

/// <summary>
/// A GC handle kept in native memory.
/// </summary>
internal struct GCRootObject { public IntPtr handle; }

internal struct GCRootTranslator { public IntPtr handle; }

internal struct CCallbackHandlerBase
{
    public GCRootObject thisHandlePtr;
    public GCRootObject eventArgsPtr;
    public GCRootTranslator eventHandlerPtr;
}

/// <summary>
/// The ISMNotify object handed to the library: its vtable, then the handler base.
/// </summary>
internal unsafe struct CSBILCallbackHandler
{
    public void** lpVtbl;
    public CCallbackHandlerBase handlerBase;
}

/// <summary>
/// The ISMRenderNotify object handed to the renderer: its vtable, then the handler base.
/// </summary>
internal unsafe struct CRendererCallbackHandler
{
    public void** lpVtbl;
    public CCallbackHandlerBase handlerBase;
}

internal struct CNotifySink { }

internal struct CRendererSink { }

internal unsafe struct CCrossDomainCaller
{
    public int instanceCount;
    public IUnknown* sharedPtr;
}

internal unsafe struct type_info
{
    public void** lpVtbl;
    public void* data;
}

namespace std
{
    internal unsafe struct BufferHolder { public void* buffer; }

    internal unsafe struct CSMValueAutoPtr { public CSMValue* valuePtr; }

    internal unsafe struct SInfoAutoPtr { public CSMValue.SInfo* infoPtr; }
}
