/*
 * Managed bodies for a renderer callback object's native entry points. Interface queries are
 * refused, and the audio and error callbacks return without doing anything. Video callbacks wrap
 * the frame in VideoSampleEventArgs and fire it through the callback handler base, which is found
 * one pointer size into the native object.
 */
using SBILBridge;

internal unsafe partial class Module
{
    #region CRendererCallbackHandler

    internal static int CRendererCallbackHandler_GetInterface(
        CRendererCallbackHandler* this_,
        _GUID* iidRef,
        void** ptrToInterfacePtr)
    {
        *ptrToInterfacePtr = (void*)0;
        return unchecked((int)0x80004002L);
    }

    internal static void CRendererCallbackHandler_AudioSampleCallback(
        CRendererCallbackHandler* this_,
        void* formatPtr,
        uint formatSize,
        byte* dataPtr,
        uint dataSize,
        uint delay)
    {
    }

    internal static void CRendererCallbackHandler_VideoSampleCallback(
        CRendererCallbackHandler* this_,
        void* formatPtr,
        uint formatSize,
        byte* dataPtr,
        uint dataSize,
        uint delay)
    {
        // The format pointer is passed on as a bitmap info header, together with the frame's data
        // pointer and byte count.
        var eventArgsPtr = new VideoSampleEventArgs(
            (tagBITMAPINFOHEADER*)formatPtr,
            dataPtr,
            dataSize);

        // Same pointer-sized offset to the handler base as in the notify handler.
        CallbackHandlerBaseFireEvent(
            (CCallbackHandlerBase*)((byte*)this_ + sizeof(void*)),
            eventArgsPtr);
    }

    internal static void CRendererCallbackHandler_ErrorCallback(
        CRendererCallbackHandler* this_,
        uint eventId,
        ISMError* sbilErrorPtr)
    {
    }
    #endregion
}
