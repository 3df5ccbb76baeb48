/*
 * Turns a native notification into a managed event: when the parameters carry a data pointer, they
 * are wrapped in SBILEventArgs and fired through the handler base one pointer size into the native
 * object. Otherwise nothing fires, and 0 is returned in both cases.
 */
using SBILBridge;

internal unsafe partial class Module
{
    #region CSBILCallbackHandler

    internal static int CSBILCallbackHandler_NotifyEvent(
        CSBILCallbackHandler* this_,
        ISMNotify.SParams* notifyParamsRef)
    {
        if (null != notifyParamsRef->sbilDataPtr)
        {
            var eventArgsPtr = new SBILEventArgs(
                notifyParamsRef);
            // The handler base sits behind the native object's first pointer-sized field.
            CallbackHandlerBaseFireEvent(
                (CCallbackHandlerBase*)((byte*)this_ + sizeof(void*)),
                eventArgsPtr);
        }

        return 0;
    }
    #endregion
}
