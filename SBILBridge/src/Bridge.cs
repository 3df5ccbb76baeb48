using System;
using System.Runtime.InteropServices;
using SBILBridge;
using SBILBridge.Defs;

internal unsafe partial class Module
{
    #region callback handlers

    /// <summary>
    /// StdCall is the calling convention of COM vtable methods on x86.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    private delegate int GetInterfaceCall(void* this_, _GUID* iidRef, void** ptrToInterfacePtr);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    private delegate uint ReferenceCall(void* this_);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    private delegate int NotifyCall(CSBILCallbackHandler* this_, ISMNotify.SParams* notifyParamsRef);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    private delegate void SampleCall(CRendererCallbackHandler* this_, void* formatPtr, uint formatSize, byte* dataPtr, uint dataSize, uint delay);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    private delegate void ErrorCall(CRendererCallbackHandler* this_, uint eventId, ISMError* sbilErrorPtr);

    // The delegates stay referenced here for as long as the vtables that point at them.
    private static readonly Delegate[] s_vtableCalls =
    {
        new GetInterfaceCall((this_, iidRef, ptrToInterfacePtr) => CRendererCallbackHandler_GetInterface((CRendererCallbackHandler*)this_, iidRef, ptrToInterfacePtr)),
        // The translator owns the handler, so the library's references are not counted.
        new ReferenceCall(this_ => 1u),
        new NotifyCall(CSBILCallbackHandler_NotifyEvent),
        new SampleCall(CRendererCallbackHandler_AudioSampleCallback),
        new SampleCall(CRendererCallbackHandler_VideoSampleCallback),
        new ErrorCall(CRendererCallbackHandler_ErrorCallback),
    };

    /// <summary>
    /// Each number picks an entry of s_vtableCalls: GetInterface, AddRef, Release (both share the
    /// call that returns 1), then NotifyEvent. The slot order must follow the native interface.
    /// s_vtableCalls must stay declared above these fields, because static fields initialize in
    /// text order and it would otherwise still be null here.
    /// </summary>
    internal static readonly void** SBILCallbackHandlerVtbl = CreateVtbl(0, 1, 1, 2);

    internal static readonly void** RendererCallbackHandlerVtbl = CreateVtbl(0, 1, 1, 3, 4, 5);

    /// <summary>
    /// The table holds only function pointers, so it has to outlive every handler whose lpVtbl
    /// points at it.
    /// </summary>
    private static void** CreateVtbl(params int[] callIndexes)
    {
        var vtbl = (void**)Marshal.AllocHGlobal(callIndexes.Length * sizeof(void*));
        for (int index = 0; index < callIndexes.Length; index++)
            vtbl[index] = (void*)Marshal.GetFunctionPointerForDelegate(s_vtableCalls[callIndexes[index]]);
        return vtbl;
    }

    /// <summary>
    /// Builds a native handler (both kinds share one layout) with the given vtable. Of its three
    /// handles the lock object and the translator are the translator itself, the argument slot
    /// starts empty.
    /// </summary>
    internal static CSBILCallbackHandler* CallbackHandlerCreate(void** vtbl, EventTranslator translator)
    {
        // The handler is allocated natively so that the library can hold the pointer. Only
        // CallbackHandlerDelete frees it.
        var handlerPtr = (CSBILCallbackHandler*)operator_new((uint)sizeof(CSBILCallbackHandler));
        handlerPtr->lpVtbl = vtbl;
        // A normal GCHandle keeps the translator alive while the library holds the handler. Two
        // such handles are taken, and each needs its own free.
        handlerPtr->handlerBase.thisHandlePtr.handle = GCHandle.ToIntPtr(GCHandle.Alloc(translator));
        // The handle is valid but its target is null until FireEvent stores the arguments.
        handlerPtr->handlerBase.eventArgsPtr.handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        handlerPtr->handlerBase.eventHandlerPtr.handle = GCHandle.ToIntPtr(GCHandle.Alloc(translator));
        return handlerPtr;
    }

    /// <summary>
    /// A null pointer is ignored. All three handles are freed before the memory, and the library
    /// must not call the handler afterwards.
    /// </summary>
    internal static void CallbackHandlerDelete(void* handlerPtr)
    {
        if (null == handlerPtr)
            return;
        var basePtr = &((CSBILCallbackHandler*)handlerPtr)->handlerBase;
        GCHandle_Free(&basePtr->thisHandlePtr);
        GCHandle_Free(&basePtr->eventArgsPtr);
        GCHandle_Free(&basePtr->eventHandlerPtr);
        operator_delete(handlerPtr);
    }

    /// <summary>
    /// The arguments are stored first because the notify reads them from the slot.
    /// </summary>
    internal static void CallbackHandlerBaseFireEvent(CCallbackHandlerBase* this_, object eventArgsPtr)
    {
        CallbackHandlerBaseSetEventArgs(this_, eventArgsPtr);
        CallbackHandlerBaseNotifyEvent(this_);
    }

    #endregion

    /// <summary>
    /// The interface slot sits 4 bytes into the value. Calling AddRef before Release keeps a
    /// pointer alive when it is set again over itself. A null argument only clears the slot.
    /// </summary>
    internal static void CSMValue_SetData(CSMValue* this_, void* dataPtr)
    {
        var slotPtr = (IUnknown**)((byte*)this_ + 4);
        if (null != dataPtr)
            IUnknown.AddRef((IUnknown*)dataPtr);
        if (null != *slotPtr)
            IUnknown.Release(*slotPtr);
        *slotPtr = (IUnknown*)dataPtr;
    }

    /// <summary>
    /// The pointer is nulled so that a second call releases nothing.
    /// </summary>
    internal static void CCrossDomainCaller_Release(CCrossDomainCaller* this_)
    {
        if (null != this_->sharedPtr)
            IUnknown.Release(this_->sharedPtr);
        this_->sharedPtr = null;
        this_->instanceCount = ~0;
    }

    /// <summary>
    /// The pointer is nulled so that a repeated call does not delete twice.
    /// </summary>
    internal static void type_info_Destructor(type_info* this_)
    {
        if (null != this_->data)
            operator_delete(this_->data);
        this_->data = null;
    }

    /// <summary>
    /// The caller must keep index within the enum values of infoPtr.
    /// </summary>
    internal static int PropEnumGetEnumValueVB(CSMValue.SInfo* infoPtr, int index)
    {
        return infoPtr->pEnumValues[index];
    }
}

namespace SBILBridge
{
    public unsafe partial class Core
    {
        /// <summary>
        /// The library keeps its own reference to the instance until SBILUninitialize; the wrapper
        /// takes another.
        /// </summary>
        private static ISBIL* CreateSBILInstance()
        {
            ISBIL* sbilPtr = null;
            // A failed initialize throws here, so SBILGetInstance never runs after it. The
            // returned pointer stays usable only until SBILUninitialize.
            Marshal.ThrowExceptionForHR(Module.SBILInitialize(null));
            Marshal.ThrowExceptionForHR(Module.SBILGetInstance(&sbilPtr));
            IUnknown.Release((IUnknown*)sbilPtr);
            return sbilPtr;
        }
    }

    public unsafe partial class Interface
    {
        internal void AddRef()
        {
            if (null != m_interfacePtr)
                IUnknown.AddRef(m_interfacePtr);
        }

        private void ReleaseInterface()
        {
            if (null != m_interfacePtr)
                IUnknown.Release(m_interfacePtr);
            // Nulling the pointer turns a second release into a no-op.
            m_interfacePtr = null;
        }
    }

    public unsafe partial class Property
    {
        private void ReleaseValue()
        {
            if (null != m_sbilValuePtr)
            {
                // Clearing the data first releases the held interface before the value's memory
                // goes.
                Module.CSMValue_SetData(m_sbilValuePtr, null);
                Module.operator_delete(m_sbilValuePtr);
            }
            if (null != m_sbilValueInfoPtr)
                Module.operator_delete(m_sbilValueInfoPtr);
            m_sbilValuePtr = null;
            m_sbilValueInfoPtr = null;
        }
    }

    public partial class SBILEventArgs
    {
        /// <summary>
        /// The native parameters live only while the library calls back and the event is read later
        /// from the queue, so they are copied and their interfaces referenced.
        /// </summary>
        internal unsafe SBILEventArgs(ISMNotify.SParams* notifyParamsRef)
        {
            m_argsPtr = (ISMNotify.SParams*)Module.operator_new((uint)sizeof(ISMNotify.SParams));
            *m_argsPtr = *notifyParamsRef;
            if (null != m_argsPtr->pSource)
                IUnknown.AddRef((IUnknown*)m_argsPtr->pSource);
            if (null != m_argsPtr->pParam)
                IUnknown.AddRef((IUnknown*)m_argsPtr->pParam);
        }

        private unsafe void ReleaseArguments()
        {
            // A second call returns here because the pointer was nulled.
            if (null == m_argsPtr)
                return;
            if (null != m_argsPtr->pSource)
                IUnknown.Release((IUnknown*)m_argsPtr->pSource);
            if (null != m_argsPtr->pParam)
                IUnknown.Release((IUnknown*)m_argsPtr->pParam);
            Module.operator_delete(m_argsPtr);
            m_argsPtr = null;
        }
    }

    internal partial class SBILEventTranslator
    {
        internal unsafe SBILEventTranslator()
        {
            // The handler's GCHandles keep this translator reachable until ReleaseCallbackHandler
            // runs.
            m_callbackHandlerPtr = Module.CallbackHandlerCreate(Module.SBILCallbackHandlerVtbl, this);
        }

        private unsafe void ReleaseCallbackHandler()
        {
            Module.CallbackHandlerDelete(m_callbackHandlerPtr);
            m_callbackHandlerPtr = null;
        }
    }

    internal partial class RendererEventTranslator
    {
        internal unsafe RendererEventTranslator()
        {
            m_callbackHandlerPtr = (CRendererCallbackHandler*)Module.CallbackHandlerCreate(Module.RendererCallbackHandlerVtbl, this);
        }

        private unsafe void ReleaseCallbackHandler()
        {
            Module.CallbackHandlerDelete(m_callbackHandlerPtr);
            m_callbackHandlerPtr = null;
        }
    }

    internal partial class Helpers
    {
        /// <summary>
        /// Every interface of the library is a property set.
        /// </summary>
        unsafe private static Interface CreatePropSetBasedObject(IUnknown *interfacePtr)
        {
            if (null == interfacePtr)
               return null;
            return new PropSet((ISMPropSet *)interfacePtr);
        }

        /// <summary>
        /// Wraps a request handed back by a call and drops the call's own reference to it.
        /// </summary>
        unsafe internal static Request CreateRequest(int result, ISMRequest *requestPtr)
        {
            // A failure code throws before the pointer is looked at. A success code with a null
            // request gives null.
            Marshal.ThrowExceptionForHR(result);
            if (null == requestPtr)
               return null;
            var request = new Request(requestPtr);
            IUnknown.Release((IUnknown *)requestPtr);
            return request;
        }
    }

    public partial class Render
    {
        public unsafe Request Start(SBILRenderStartFlags flags)
        {
            ISMRequest* requestPtr = null;
            Request request = Helpers.CreateRequest(IUnknown.CallForRequest((IUnknown*)SBILRender, 3, (uint)flags, &requestPtr), requestPtr);
            // The flag changes only after CreateRequest returned, so a start that throws leaves it
            // as it was.
            m_isStopped = false;
            return request;
        }
    }

    public partial class Input
    {
        public unsafe Request LoadConfig(InputConfigFlags flags)
        {
            ISMRequest* requestPtr = null;
            return Helpers.CreateRequest(IUnknown.CallForRequest((IUnknown*)SBILInput, 3, (uint)flags, &requestPtr), requestPtr);
        }

        public unsafe Request SaveConfig(InputConfigFlags flags)
        {
            ISMRequest* requestPtr = null;
            return Helpers.CreateRequest(IUnknown.CallForRequest((IUnknown*)SBILInput, 4, (uint)flags, &requestPtr), requestPtr);
        }
    }
}
