/*
 * Delivers renderer events to RendererEvent. Video sample arguments go synchronously on the
 * calling thread, and everything else goes through the shared queue of QueuedEventTranslator. It
 * exposes its native callback handler as the render notify interface and releases that handler on
 * disposal, before the base drops its queued events.
 */
using System;
using System.Runtime.CompilerServices;

namespace SBILBridge
{
   internal partial class RendererEventTranslator
   :  QueuedEventTranslator
   {
      internal delegate void EventHandler(object eventArgs);

      #region Events
      #region RendererEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      internal event EventHandler RendererEvent;
      #endregion
      #endregion

      protected void raise_RendererEvent(object eventArgs)
      {
         EventHandler evt;
         evt = RendererEvent;
         if (evt != null)
            evt(eventArgs);
      }

      unsafe internal ISMRenderNotify *RenderNotifyInterface {
         get {
            return (ISMRenderNotify *)m_callbackHandlerPtr;
         }
      }

      internal override void Translate(object eventArgsPtr)
      {
         // Video samples skip the queue, so they are never wrapped in a QueuedEvent and the queue
         // never disposes them. Ownership stays with the arguments and whoever receives them.
         if (eventArgsPtr.GetType() == typeof(VideoSampleEventArgs))
         {
            EventHandler rendererHandlerRef = RendererEvent;
            if (null != rendererHandlerRef)
               rendererHandlerRef(eventArgsPtr as VideoSampleEventArgs);
         }
         else
         {
            base.Translate(eventArgsPtr);
         }
      }

      protected override void TranslateQueued(object eventArgsPtr)
      {
         EventHandler rendererHandlerRef = RendererEvent;
         if (null != rendererHandlerRef)
            rendererHandlerRef(eventArgsPtr);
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

      private unsafe CRendererCallbackHandler *m_callbackHandlerPtr;
   }
}
