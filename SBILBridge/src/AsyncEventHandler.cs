/*
 * Declares the callback signature for asynchronous events, which receive one SBILEventArgs.
 */
namespace SBILBridge {
    public delegate void AsyncEventHandler(SBILEventArgs eventArgsPtr);
}
