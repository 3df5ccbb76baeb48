using SBILBridge;

internal unsafe partial class Module
{
    #region CSBILCallbackHandler

    /// <summary>
    /// Native notification entry point; it always reports 0, whatever happens while firing the
    /// event.
    /// </summary>
    internal static int CSBILCallbackHandler_NotifyEvent(
        CSBILCallbackHandler* this_,
        ISMNotify.SParams* notifyParamsRef)
    {
        int localResult;

        // Notifications without data raise no managed event.
        if (null != notifyParamsRef->sbilDataPtr)
        {
            var eventArgsPtr = new SBILEventArgs(
                notifyParamsRef);
            // The handler base sits behind the native object's first pointer-sized field.
            CallbackHandlerBaseFireEvent(
                (CCallbackHandlerBase*)((byte*)this_ + sizeof(void*)),
                eventArgsPtr);
        }

        localResult = 0;
        return localResult;
    }
    #endregion
}
