#pragma warning disable 809

namespace SBILBridge
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// Base for objects that turn a stored event argument into a managed event; the native notify
    /// path looks one up through a GC handle and calls Translate on it.
    /// </summary>
    internal abstract class EventTranslator : Disposable
    {
        /// <summary>
        /// Receives whatever object was last stored by CallbackHandlerBaseSetEventArgs, so
        /// implementations must cast it to the argument type they expect.
        /// </summary>
        internal abstract void Translate(object eventArgsPtr);

        public EventTranslator()
        {
        }
    }
}
