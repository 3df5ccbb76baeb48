/*
 * Supplies the native services the bridge relies on in managed form: platform-invoke imports for
 * the SBIL library, the CLR host and the process heap; GCHandle glue between native callback
 * handlers and managed event code; heap-based new and delete; byte-wise memcmp and memcpy; and
 * destructors and reference counts for native structs at fixed offsets. Events move in two steps:
 * CallbackHandlerBaseSetEventArgs stores the arguments in the handler's event-args handle under a
 * lock, and CallbackHandlerBaseNotifyEvent reads them back and passes them to the EventTranslator
 * held in the same handler.
 */
#pragma warning disable 809

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using SBILBridge;

internal unsafe partial class Module
{
    #region native imports

    /// <summary>
    /// SetLastError is set on each import, so Marshal.GetLastWin32Error reflects the native call
    /// right after it returns.
    /// </summary>
    [DllImport("SBIL", EntryPoint = "SBILUninitialize", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILUninitialize(uint flags);

    [DllImport("SBIL", EntryPoint = "SBILGetInstance", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILGetInstance(ISBIL** instancePtr);

    [DllImport("SBIL", EntryPoint = "SBILInitialize", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILInitialize(IDebugLog* debugLogPtr);

    [DllImport("mscoree", EntryPoint = "CorBindToRuntimeEx", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int CorBindToRuntimeEx(char* version, char* buildFlavor, uint startupFlags, _GUID* classId, _GUID* interfaceId, void** interfacePtr);

    /// <summary>
    /// These kernel32 heap functions back operator_new and operator_delete further down.
    /// </summary>
    [DllImport("kernel32", EntryPoint = "GetProcessHeap", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* GetProcessHeap();

    [DllImport("kernel32", EntryPoint = "HeapFree", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int HeapFree(void* heapPtr, uint flags, void* memoryPtr);

    [DllImport("kernel32", EntryPoint = "HeapAlloc", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* HeapAlloc(void* heapPtr, uint flags, uint size);

    [DllImport("SBIL", EntryPoint = "SBILGetPropertyFromTextId", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILGetPropertyFromTextId(char* textId, int* propId);

    [DllImport("SBIL", EntryPoint = "SBILGetPropertyTextId", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILGetPropertyTextId(int propId, CSMValue* textIdValue);

    /// <summary>
    /// The Dbg*CodeA entry points return ANSI strings as raw sbyte pointers; no managed string is
    /// produced here.
    /// </summary>
    [DllImport("SBIL", EntryPoint = "SBILDbgStatusCodeA", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern sbyte* SBILDbgStatusCodeA(uint statusCode);

    [DllImport("SBIL", EntryPoint = "SBILGetDefaultSettingsNode", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILGetDefaultSettingsNode(ISMProfileNode** nodePtr);

    [DllImport("SBIL", EntryPoint = "SBILFormatErrorMessage", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILFormatErrorMessage(ISMError* errorPtr, CSMValue* messageValue);

    [DllImport("SBIL", EntryPoint = "SBILDbgOperationCodeA", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern sbyte* SBILDbgOperationCodeA(uint operationCode);

    [DllImport("SBIL", EntryPoint = "SBILFormatStatusMessage", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILFormatStatusMessage(ISMStatus* statusPtr, CSMValue* messageValue);

    [DllImport("SBIL", EntryPoint = "SBILDbgEventCodeA", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern sbyte* SBILDbgEventCodeA(uint eventCode);

    [DllImport("SBIL", EntryPoint = "SBILOpenProfile", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SBILOpenProfile(char* path, char* name, uint flags, int mode, ISMProfileNode** nodePtr);

    [DllImport("SBIL", EntryPoint = "SMNewData", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SMNewData(ISMData** dataPtr);

    [DllImport("SBIL", EntryPoint = "SMCopyString", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SMCopyString(char* text, ISMData** dataPtr);

    #endregion

    #region public methods

    /// <summary>
    /// Both native fields hold GCHandles stored as pointer-sized integers. The object behind the
    /// this-handle serves as the monitor, so this store is serialized with any other code that
    /// locks the same object.
    /// </summary>
    internal static void CallbackHandlerBaseSetEventArgs(
        CCallbackHandlerBase* this_,
        object eventArgsPtr)
    {
        System.Runtime.InteropServices.GCHandle thisHandle;
        System.IntPtr thisHandlePtr;

        // Casting the stored IntPtr back to GCHandle yields the existing handle without allocating
        // a new one.
        thisHandlePtr = *(System.IntPtr*)&(this_->thisHandlePtr);
        thisHandle = (GCHandle)thisHandlePtr;
        System.Threading.Monitor.Enter(thisHandle.Target);

        {
            System.IntPtr eventArgsHandlePtr = *(System.IntPtr*)&(this_->eventArgsPtr);
            GCHandle eventArgsHandle = (GCHandle)eventArgsHandlePtr;
            // Only Target is replaced, so the same handle is reused for each new argument object
            // and none is allocated or freed per event.
            eventArgsHandle.Target = eventArgsPtr;
        }

        {
            // The this-handle is read again from the native field to reach the same object for
            // Monitor.Exit.
            System.IntPtr thisHandlePtr_ = *(System.IntPtr*)&(this_->thisHandlePtr);
            GCHandle thisHandle_ = (GCHandle)thisHandlePtr_;
            System.Threading.Monitor.Exit(thisHandle_.Target);
        }
    }

    internal static int CallbackHandlerBaseNotifyEvent(
        void* callbackHandlerPtr)
    {
        var callbackHandlePtr = (CCallbackHandlerBase*)callbackHandlerPtr;

        var eventArgs = ((GCHandle)(*(System.IntPtr*)&(callbackHandlePtr->eventArgsPtr))).Target;

        // The cast throws InvalidCastException if the event-handler handle targets anything other
        // than an EventTranslator.
        var translator = (SBILBridge.EventTranslator)((GCHandle)
                (*(System.IntPtr*)&(callbackHandlePtr->eventHandlerPtr))).Target;

        translator.Translate(eventArgs);

        return 0;
    }
    #endregion

    /// <summary>
    /// Frees the handle stored at the start of the root struct and zeroes that slot. A second call
    /// on the zeroed slot fails, because converting IntPtr.Zero to a GCHandle throws
    /// InvalidOperationException.
    /// </summary>
    [DebuggerStepThrough]
    internal static void GCHandle_Free(GCRootTranslator* gcHandlePtr)
    {
        var handle = (GCHandle)(*(System.IntPtr*)gcHandlePtr);
        handle.Free();

        *(System.IntPtr*)gcHandlePtr = System.IntPtr.Zero;
    }

    /// <summary>
    /// Same steps as the translator overload, for a root that holds an object handle.
    /// </summary>
    [DebuggerStepThrough]
    internal static void GCHandle_Free(GCRootObject* gcHandlePtr)
    {
        var handle = (GCHandle)(*(System.IntPtr*)gcHandlePtr);
        handle.Free();

        *(System.IntPtr*)gcHandlePtr = System.IntPtr.Zero;
    }

    /// <summary>
    /// Sets instanceCount to -1 (all bits set) and sharedPtr to zero, writing each as an Int32, and
    /// returns the same pointer in the manner of a native constructor.
    /// </summary>
    internal static CCrossDomainCaller* CCrossDomainCaller_Constructor(
        CCrossDomainCaller* this_)
    {
        *(Int32*)&this_->instanceCount = (~0);
        *(Int32*)&this_->sharedPtr = (0);

        return this_;
    }

    /// <summary>
    /// Destruction consists only of CCrossDomainCaller_Release.
    /// </summary>
    internal static void CCrossDomainCaller_Destructor(
        CCrossDomainCaller* this_)
    {
        CCrossDomainCaller_Release(this_);
    }
}

internal unsafe partial class Module
{
    #region public methods

    /// <summary>
    /// Allocates from the process heap with flags 0, so the memory is not zeroed and a failed
    /// allocation returns null rather than raising an exception.
    /// </summary>
    internal static void* operator_new(
        uint size)
    {
        return HeapAlloc(
            GetProcessHeap(),
            0u,
            size);
    }

    /// <summary>
    /// Returns a block from operator_new back to the same process heap.
    /// </summary>
    internal static void operator_delete(
        void* ptr)
    {
        HeapFree(
            GetProcessHeap(),
            0u,
            ptr);
    }

    /// <summary>
    /// Array form of delete, freeing the same way; type_info_DeletingDestructor uses it for the
    /// block that begins with the element count.
    /// </summary>
    internal static void
    operator_delete_(
        void* ptr)
    {
        HeapFree(GetProcessHeap(), 0, ptr);
    }

    /// <summary>
    /// Array form of new, allocating exactly as operator_new does.
    /// </summary>
    internal static void* operator_new_(
        uint size)
    {
        return HeapAlloc(
            GetProcessHeap(),
            0u,
            size);
    }

    internal static int _purecall()
    {
        return 0;
    }

    /// <summary>
    /// Flag bit 2 selects the array form and flag bit 1 also frees the memory; the return value is
    /// the start of the block that was or would be freed.
    /// </summary>
    internal static void* type_info_DeletingDestructor(
        type_info* this_,
        uint flags)
    {
        int elementCount;
        void* localArray;
        void* localResult;

        if (0 != (flags & 2))
        {
            // In the array form, the element count sits in the 4 bytes just before this_, and each
            // element takes 12 bytes.
            elementCount = *(Int32*)((byte*)this_ - 4);
            localArray = (void*)this_;
            localArray = (void*)((byte*)localArray + 12 * elementCount);
            // Elements are destroyed last to first. For a count of 3 the pointer starts at this_ +
            // 36, and the destructor runs at this_ + 24, this_ + 12 and this_ + 0 before the count
            // goes negative and the loop stops.
            do
            {
                elementCount = elementCount - 1;
                if (elementCount < 0) break;
                localArray = (void*)((byte*)localArray - 12);
                type_info_Destructor((type_info*)localArray);
            }
            while (true);

            // Freeing from this_ - 4 releases the count prefix together with the elements.
            if (0 != (flags & 1))
                operator_delete_((void*)((byte*)this_ - 4));

            localResult = (void*)((byte*)this_ - 4);
        }
        else
        {
            type_info_Destructor(this_);
            if (0 != (flags & 1))
                operator_delete(this_);

            localResult = this_;
        }

        return localResult;
    }

    internal static void ___CxxCallUnwindDtor(
        delegate*<void*, void> pDtor,
        void* pThis)
    {
    }

    /// <summary>
    /// Compares byte by byte and returns the difference of the first unequal pair as unsigned
    /// bytes, so the sign orders the buffers. For bytes 0x10 and 0x20 at the first mismatch it
    /// returns -16; equal buffers and n = 0 both give 0.
    /// </summary>
    internal static int memcmp(
        void* b1,
        void* b2,
        uint n)
    {
        uint cnt;
        int localResult;

        if (0 == n)
        {
            localResult = 0;
        }
        else
        {
            localResult = 0;

            cnt = 0;
            for (; cnt < n; cnt = cnt + 1)
            {
                if (*((byte*)b1 + cnt) != *((byte*)b2 + cnt))
                {
                    localResult = *((byte*)b1 + cnt) - *((byte*)b2 + cnt);
                    break;
                }
            }
        }

        return localResult;
    }

    /// <summary>
    /// Copies forwards one byte at a time and returns dst. As with the C memcpy, the two ranges
    /// must not overlap.
    /// </summary>
    internal static void* memcpy(
        void* dst,
        void* src,
        uint size)
    {
        uint cnt;
        sbyte* d;
        sbyte* s;

        d = (sbyte*)dst;
        s = (sbyte*)src;

        cnt = 0;
        for (; cnt < size; cnt = cnt + 1)
            *(d + cnt) = *(s + cnt);

        return dst;
    }

    /// <summary>
    /// Clears the value's data by passing null to CSMValue_SetData, the same step CSMValue.Destroy
    /// takes.
    /// </summary>
    internal static void CSMValue_Destructor(
        CSMValue* this_)
    {
        CSMValue_SetData(this_, null);
    }

    /// <summary>
    /// The holder's first pointer-sized field is the buffer, which goes back to the process heap.
    /// </summary>
    internal static void BufferHolder_Destructor(
        std.BufferHolder* this_)
    {
        operator_delete(*(void**)this_);
    }

    /// <summary>
    /// Zeroes seven Int32 words, bytes 0 through 27 of the info struct, and returns the same
    /// pointer.
    /// </summary>
    internal static CSMValue.SInfo* Info_Constructor(
        CSMValue.SInfo* this_)
    {
        *(Int32*)this_ = 0;
        *(Int32*)((byte*)this_ + 4) = 0;
        *(Int32*)((byte*)this_ + 8) = 0;
        *(Int32*)((byte*)this_ + 12) = 0;
        *(Int32*)((byte*)this_ + 16) = 0;
        *(Int32*)((byte*)this_ + 20) = 0;
        *(Int32*)((byte*)this_ + 24) = 0;

        return this_;
    }

    /// <summary>
    /// Owns the CSMValue it points to: that value's data is cleared before its own memory is freed,
    /// and a null pointer makes the destructor do nothing.
    /// </summary>
    internal static void CSMValueAutoPtr_Destructor(
        std.CSMValueAutoPtr* this_)
    {
        CSMValue* valuePtr = *(CSMValue**)this_;

        if (valuePtr != null)
        {
            CSMValue_SetData(valuePtr, null);
            operator_delete(valuePtr);
        }
    }

    /// <summary>
    /// The reference count is the Int32 at offset 28. It is incremented and the new value is
    /// returned, so a count of 1 becomes 2 and 2 is returned.
    /// </summary>
    internal static uint NotifySink_AddRef(
        CNotifySink* this_)
    {
        *(Int32*)((byte*)this_ + 28) = *(Int32*)((byte*)this_ + 28) + 1;
        return (uint)(*(Int32*)((byte*)this_ + 28));
    }

    /// <summary>
    /// Same counter at offset 28, in the renderer sink.
    /// </summary>
    internal static uint RendererSink_AddRef(
        CRendererSink* this_)
    {
        *(Int32*)((byte*)this_ + 28) = *(Int32*)((byte*)this_ + 28) + 1;
        return (uint)(*(Int32*)((byte*)this_ + 28));
    }
    #endregion
}
