/*
 * Wraps a native SBIL object as a property set and republishes the asynchronous events that its
 * own SBILEventTranslator delivers as the public AsyncEvent. The public constructor creates the
 * native instance and registers the translator's notify interface as that instance's sink. The
 * internal constructor wraps a pointer it is given and registers nothing. Disposal disposes the
 * translator, then uninitializes the module, then releases the base wrapper.
 */
using System.Runtime.CompilerServices;

namespace SBILBridge
{
   public partial class Core : PropSet, IAsyncEnabled
   {
      unsafe public Core()
      :  base((ISMPropSet *)CreateSBILInstance())
      {
         bool isConstructorSuccessful = false;
         try
         {
            // The translator field initializer runs before the base constructor, so the translator
            // already exists when this line runs.
            m_sbilEventTranslatorPtr.SBILAsyncEvent += new SBILBridge.SBILEventTranslator.SBILAsyncEventHandler(OnSBILEvent);
            ISBIL.SetNotifySink(SBILCore, m_sbilEventTranslatorPtr.SMNotifyInterface);
            isConstructorSuccessful = true;
         }
         finally
         {
            // When construction fails, the base wrapper is released here, because the caller never
            // receives the object and so cannot dispose it later.
            if (!isConstructorSuccessful)
               base.Dispose(true);
         }
      }

      unsafe internal Core(ISBIL *sbilPtr)
      :  base((ISMPropSet *)sbilPtr)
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

      unsafe private ISBIL *SBILCore {
         get {
            return (ISBIL *)(this.GetIUnknown());
         }
      }

      unsafe protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               // Disposing the translator first drops its pending queued events before the module
               // is uninitialized.
               if (null != m_sbilEventTranslatorPtr)
                  m_sbilEventTranslatorPtr.Dispose();

               if (null != SBILCore)
                  Module.SBILUninitialize(0);
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               // Nothing to do here.
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }

      #region Events
      #region AsyncEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public virtual event AsyncEventHandler AsyncEvent;

      protected virtual void raise_AsyncEvent(SBILEventArgs eventArgsPtr)
      {
         AsyncEventHandler evt;
         // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it between
         // the check and the call.
         evt = AsyncEvent;
         if (evt != null)
            evt(eventArgsPtr);
      }

      #endregion AsyncEvent Event
      #endregion

      #region SBIL Event Receiver
      // SBIL Event receiver. These events received from SBIL are
      // translated to generate typed events defined in this class.
      private void OnSBILEvent(SBILEventArgs eventArgsPtr)
      {
         // The arguments are disposed as soon as the handlers return, so a handler must not keep
         // them.
         raise_AsyncEvent(eventArgsPtr);
      }
      #endregion

      static private Core m_corePtr = null;
      private SBILEventTranslator m_sbilEventTranslatorPtr = new SBILEventTranslator();
   }
}
