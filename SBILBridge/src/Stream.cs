using System;
using System.Runtime.CompilerServices;

namespace SBILBridge
{
   /// <summary>
   /// Stream wrapper. Library callbacks arrive through the shared queue on the monitor thread.
   /// </summary>
   public class Stream : PropSet, IAsyncEnabled
   {
      #region Flags
      [Flags]
      public enum Flags
      {
         /// <summary>
         /// These values must match the native stream flags bit for bit.
         /// </summary>
         SbilRenderVmrNoWindowless= 0x00000008, // Used internally. Forces render to use VMR windowed.
         SbilStreamDontFlush      = 0x00000004, // Doesn't clear frame cache before transfer
         SbilStreamTransferForce  = 0x00000002, // Forces a frame transfer even if paused
         SbilStreamTransferRequest= 0x00000001, // Frame transfer is synchronous with processing 
         SbilStreamNone           = 0x00000000, // Default value
      }
      #endregion

      /// <summary>
      /// The translator field must be assigned before the subscription line runs. On failure the
      /// base is disposed so the native stream is released.
      /// </summary>
      unsafe internal Stream(ISBStream *sbilStreamPtr)
      :  base((ISMPropSet *)sbilStreamPtr)
      {
         bool isConstructorSuccessful = false;
         try
         {
            m_sbilEventTranslatorPtr.SBILAsyncEvent += new SBILBridge.SBILEventTranslator.SBILAsyncEventHandler(OnSBILEvent);
            isConstructorSuccessful = true;
         }
         finally
         {
            if (!isConstructorSuccessful)
               base.Dispose(true);
         }
      }

      unsafe private ISBStream *SBILStream {
         get {
            return (ISBStream *)(this.GetIUnknown());
         }
      }
     
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               // The translator is disposed first so that queued events for this stream are
               // dropped before the native object goes away.
               if (null != m_sbilEventTranslatorPtr)
                  m_sbilEventTranslatorPtr.Dispose();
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

      #region Events
      #region AsyncEvent Event
      /// <summary>
      /// Subscribers are invoked on the monitor thread, not on the thread that subscribed.
      /// </summary>
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public virtual event AsyncEventHandler AsyncEvent;

      protected virtual void raise_AsyncEvent(SBILEventArgs eventArgsPtr)
      {
         AsyncEventHandler evt;
         evt = AsyncEvent;
         if (evt != null)
            evt(eventArgsPtr);
      }

      #endregion AsyncEvent Event
      #endregion

      // SBIL Event receiver. These events received from SBIL are
      // translated to generate typed events defined in this class.
      #region SBIL Event Receiver
      private void OnSBILEvent(SBILEventArgs eventArgsPtr)
      {
         raise_AsyncEvent(eventArgsPtr);
      }
      #endregion

      private SBILEventTranslator m_sbilEventTranslatorPtr = new SBILEventTranslator();
   }
}
