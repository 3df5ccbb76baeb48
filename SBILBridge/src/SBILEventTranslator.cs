/*
 * Queues native SBIL notifications and raises them as SBILAsyncEvent from the shared monitor
 * thread. It exposes its callback handler as the ISMNotify pointer that Core registers as the SBIL
 * notify sink.
 */
using System.Runtime.CompilerServices;

namespace SBILBridge
{
   internal partial class SBILEventTranslator
   :  QueuedEventTranslator
   {
      internal delegate void SBILAsyncEventHandler(SBILEventArgs eventArgsPtr);

      #region Events
      internal event SBILAsyncEventHandler SBILAsyncEvent;
      #endregion

      protected void raise_SBILAsyncEvent(SBILEventArgs eventArgsPtr)
      {
         SBILAsyncEventHandler evt;
         evt = SBILAsyncEvent;
         if (evt != null)
            evt(eventArgsPtr);
      }

      /// <summary>
      /// Runs on the shared monitor thread.
      /// </summary>
      protected override void TranslateQueued(object eventArgsPtr)
      {
         // The cast throws for any other argument type. DoMonitoring catches and drops that
         // exception, so the event is lost but the thread keeps running.
         raise_SBILAsyncEvent((SBILEventArgs)eventArgsPtr);
      }

      unsafe internal ISMNotify* SMNotifyInterface {
         get {
            return (ISMNotify*)m_callbackHandlerPtr;
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               this.ReleaseCallbackHandler();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            base.Dispose(false);
         }
      }

      private unsafe CSBILCallbackHandler *m_callbackHandlerPtr;
   }
}
