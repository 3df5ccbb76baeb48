/*
 * Wraps a native device object as a property set and republishes the events its
 * SBILEventTranslator delivers as AsyncEvent. It also exposes loading and saving of the
 * configuration as native calls that each return a Request. A second translator field and a
 * NotificationEvent are declared as well. Disposal disposes whichever of the two translators is
 * non-null, then releases the base.
 */
using System;
using System.Runtime.CompilerServices;

namespace SBILBridge
{ 
   public class Device : PropSet, IConfigurable<DeviceConfigFlags>, INotificationEnabled
   {
      #region Flags
      /// <summary>
      /// The bit values combine, so a device that is streaming and has errors reports 0x0C (0x08 |
      /// 0x04), and None is the zero, no-bits value.
      /// </summary>
      [Flags]
      public enum Flag
      {
         SbilDeviceFlagStreaming   = 0x00000008,  // Device is actively streaming
         SbilDeviceFlagHasErrors   = 0x00000004,  // Device has one or more error conditions
         SbilDeviceFlagWanEnabled  = 0x00000002,  // Device is using its WAN connection
         SbilDeviceFlagUnconfigured= 0x00000001,  // Device has no valid configuration
         SbilDeviceFlagNone        = 0x00000000,  // Default value
      }
      #endregion

      unsafe internal Device(ISBDevice *sbilDevicePtr)
      :  base((ISMPropSet *)sbilDevicePtr)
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

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               if (null != m_sbilEventTranslatorPtr)
                  m_sbilEventTranslatorPtr.Dispose();
               // This field has no initializer, so it can still be null here.
               if (null != m_notificationTranslatorPtr)
                  m_notificationTranslatorPtr.Dispose();
            }
            finally
            {
               // This runs even if a translator's Dispose throws, so the native wrapper is still
               // released.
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

      /// <summary>
      /// Handlers run on whatever thread calls this method. A handler added or removed meanwhile
      /// does not affect the copy already taken.
      /// </summary>
      protected virtual void raise_AsyncEvent(SBILEventArgs eventArgsPtr)
      {
         AsyncEventHandler evt;
         evt = AsyncEvent;
         if (evt != null)
            evt(eventArgsPtr);
      }

      #endregion AsyncEvent Event

      #region NotificationEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public virtual event NotificationEventHandler NotificationEvent;

      protected virtual void raise_NotificationEvent(SBILEventArgs eventArgsPtr)
      {
         NotificationEventHandler evt;
         evt = NotificationEvent;
         if (evt != null)
            evt(eventArgsPtr);
      }

      #endregion NotificationEvent Event
      #endregion

      unsafe private ISBDevice *SBILDevice {
         get {
            return (ISBDevice *)(this.GetIUnknown());
         }
      }

      public unsafe Request LoadConfig(DeviceConfigFlags flags)
      {
         // requestPtr starts null and its address goes to the native call. Helpers.CreateRequest
         // then receives the call's return value together with whatever requestPtr holds
         // afterwards.
         ISMRequest* requestPtr = null;
         return Helpers.CreateRequest(IUnknown.CallForRequest((IUnknown*)SBILDevice, 3, (uint)flags, &requestPtr), requestPtr);
      }

      public unsafe Request SaveConfig(DeviceConfigFlags flags)
      {
         // Mirrors LoadConfig, with 4 in place of 3 as the second argument to CallForRequest.
         ISMRequest* requestPtr = null;
         return Helpers.CreateRequest(IUnknown.CallForRequest((IUnknown*)SBILDevice, 4, (uint)flags, &requestPtr), requestPtr);
      }

      #region Member Call Handlers
      private void OnSBILEvent(SBILEventArgs eventArgsPtr)
      {
         // Called on the monitor thread.
         raise_AsyncEvent(eventArgsPtr);
      }

      private void OnSBILDeviceEvent(SBILEventArgs eventArgsPtr)
      {
         raise_NotificationEvent(eventArgsPtr);
      }
      #endregion

      private SBILEventTranslator m_sbilEventTranslatorPtr = new SBILEventTranslator();
      private SBILEventTranslator m_notificationTranslatorPtr;
   }
}
