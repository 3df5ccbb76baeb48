/*
 * Wraps a native renderer as a property set and turns two event streams into typed .NET events.
 * Events from its SBILEventTranslator come out as AsyncEvent. Events from its
 * RendererEventTranslator are sorted by exact type into VideoSampleEvent, AudioSampleEvent and
 * RenderEvent. Video samples reach OnRendererEvent synchronously on whatever thread calls the
 * translator's Translate. Audio and renderer events go through the shared queue and arrive on the
 * monitor thread.
 */
using System;
using System.Runtime.CompilerServices;
using SBILBridge.Defs;

namespace SBILBridge
{
   public partial class Render : PropSet, IAsyncEnabled
   {
      #region Delegates
      /// <summary>
      /// RenderEvent handlers receive the callback id and the error object taken from the renderer
      /// arguments.
      /// </summary>
      public delegate void RenderEventHandler(SBILRenderCallbackId eventId, Error errorPtr);
      public delegate void VideoSampleEventHandler(VideoSampleData videoSamplePtr);
      public delegate void AudioSampleEventHandler();
      #endregion

      unsafe internal Render(ISMRender *sbilRenderPtr)
      :  base((ISMPropSet *)sbilRenderPtr)
      {
         bool isConstructorSuccessful = false;
         try
         {
            // Both translators exist by now, because field initializers run before the base
            // constructor.
            m_sbilEventTranslatorPtr.SBILAsyncEvent += new SBILBridge.SBILEventTranslator.SBILAsyncEventHandler(OnSBILEvent);
            m_rendererEventTranslatorPtr.RendererEvent += new RendererEventTranslator.EventHandler(this.OnRendererEvent);
            isConstructorSuccessful = true;
         }
         finally
         {
            if (!isConstructorSuccessful)
               base.Dispose(true);
         }
      }

      unsafe internal ISMRender *SBILRender {
         get {
            return (ISMRender *)(this.GetIUnknown());
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               // Each translator is disposed on its own and drops its own pending queued events.
               // The base still runs in finally if one of them throws.
               if (null != m_sbilEventTranslatorPtr)
                  m_sbilEventTranslatorPtr.Dispose();
               if (null != m_rendererEventTranslatorPtr)
                  m_rendererEventTranslatorPtr.Dispose();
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

      #region Member Methods
      public Request Start()
      {
         return this.Start(SBILRenderStartFlags.SbilRenderStartNone);
      }
      #endregion

      #region Events
      #region RenderEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public event RenderEventHandler      RenderEvent;

      protected void raise_RenderEvent(SBILBridge.Defs.SBILRenderCallbackId eventId, SBILBridge.Error errorPtr)
      {
         RenderEventHandler evt;
         evt = RenderEvent;
         if (evt != null)
            evt(eventId, errorPtr);
      }

      #endregion RenderEvent Event

      #region VideoSampleEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public event VideoSampleEventHandler VideoSampleEvent;

      protected void raise_VideoSampleEvent(VideoSampleData videoSamplePtr)
      {
         VideoSampleEventHandler evt;
         evt = VideoSampleEvent;
         if (evt != null)
            evt(videoSamplePtr);
      }

      #endregion VideoSampleEvent Event

      #region AudioSampleEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public event AudioSampleEventHandler AudioSampleEvent;

      protected void raise_AudioSampleEvent()
      {
         AudioSampleEventHandler evt;
         evt = AudioSampleEvent;
         if (evt != null)
            evt();
      }

      #endregion AudioSampleEvent Event

      #region AsyncEvent Event
      [method: MethodImpl(MethodImplOptions.Synchronized)]
      public virtual event AsyncEventHandler AsyncEvent;

      protected virtual void raise_AsyncEvent(SBILEventArgs eventArgsPtr)
      {
         AsyncEventHandler evt;
         evt = AsyncEvent;
         // For events from the SBIL translator, this runs on the shared monitor thread through
         // OnSBILEvent.
         if (evt != null)
            evt(eventArgsPtr);
      }

      #endregion AsyncEvent Event
      #endregion

      #region Member Call Handlers
      private void OnSBILEvent(SBILEventArgs eventArgsPtr)
      {
         raise_AsyncEvent(eventArgsPtr);
      }

      private void OnRendererEvent(object eventArgsPtr)
      {
         // The checks compare exact runtime types, so a subclass of any of these argument types
         // matches no branch and is ignored.
         Type typePtr = eventArgsPtr.GetType();
         if (typePtr == typeof(VideoSampleEventArgs))
         {
            // While m_isStopped is true, frames are neither delivered nor disposed here.
            if (false == m_isStopped)
            {
               // Ownership of the frame passes to the subscriber. With no handler attached it is
               // disposed here.
               VideoSampleData samplePtr = ((VideoSampleEventArgs)eventArgsPtr).ReleaseFrameObject();
               VideoSampleEventHandler videoHandlerRef = VideoSampleEvent;
               if (null != videoHandlerRef)
                  videoHandlerRef(samplePtr);
               else
                  samplePtr.Dispose();
            }
         }
         else if (typePtr == typeof(AudioSampleEventArgs))
         {
            // Audio events carry no data to their handlers.
            raise_AudioSampleEvent();
         }
         else if (typePtr == typeof(RendererEventArgs))
         {
            // The queue disposes these arguments after this method returns, so the error object is
            // fetched through ReleaseErrorObject while they are still alive.
            Error errorPtr = ((RendererEventArgs)eventArgsPtr).ReleaseErrorObject();
            // EventId becomes an SBILRenderCallbackId by a plain cast, with no check that the
            // value is a defined member.
            SBILRenderCallbackId evtId = (SBILRenderCallbackId)(((RendererEventArgs)eventArgsPtr).EventId);
            RenderEventHandler renderHandlerRef;
            renderHandlerRef = RenderEvent;
            if (null != renderHandlerRef)
               renderHandlerRef(evtId, errorPtr);
         }
      }
      #endregion

      private SBILEventTranslator     m_sbilEventTranslatorPtr = new SBILEventTranslator();
      private RendererEventTranslator m_rendererEventTranslatorPtr = new RendererEventTranslator();
      private VideoSampleEventHandler m_videoEventHandlerPtr;
      private bool                    m_isStopped;
   }
}
