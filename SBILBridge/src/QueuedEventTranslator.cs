/*
 * Hands events from any number of translators to one shared background thread, which delivers them
 * in arrival order. The queue, wake signal, thread and instance count are static. The first
 * instance creates them and starts the thread, and disposing the last instance enqueues a stop
 * marker that ends the thread. Translate wraps each argument with its translator and enqueues it.
 * The thread dequeues each event under the list's lock, calls that translator's TranslateQueued,
 * and disposes the argument afterwards. Disposing a translator drops its own pending events first.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SBILBridge
{
   internal abstract class QueuedEventTranslator
   :  EventTranslator
   {
      /// <summary>
      /// Pairs an argument with the translator that must deliver it, and a null translator marks
      /// the stop request.
      /// </summary>
      private class QueuedEvent : IDisposable
      {
         internal QueuedEvent(QueuedEventTranslator eventTranslatorPtr, object eventArgsPtr) {
            m_eventTranslatorPtr = eventTranslatorPtr;
            m_eventArgsPtr       = eventArgsPtr;
         }

         protected virtual void Dispose(bool disposing)
         {
            if (!disposing)
               return;

            IDisposable disposablePtr = m_eventArgsPtr as IDisposable;
            if (null != disposablePtr)
               disposablePtr.Dispose();
         }

         internal QueuedEventTranslator Translator {
            get {
               return m_eventTranslatorPtr;
            }
         }

         internal object Arguments {
            get {
               return m_eventArgsPtr;
            }
         }

         #region IDispose Members
         public void Dispose()
         {
            this.Dispose(true);
            GC.SuppressFinalize(this);
         }
         #endregion

         private QueuedEventTranslator m_eventTranslatorPtr;
         private object                m_eventArgsPtr;
      }

      internal QueuedEventTranslator()
      {
         bool isConstructorSuccessful = false;
         try
         {
            // A count of zero means there is no live translator, so a fresh queue, signal and
            // thread are made.
            if (0 == m_instanceCount)
            {
               m_eventQueuePtr           = new List<QueuedEvent>();
               m_eventToResumeQueueMonitorPtr = new AutoResetEvent(false);
               // The thread is handed its own queue and signal, so a monitor that has not yet
               // reached the stop marker of an earlier queue never drains this one.
               List<QueuedEvent> eventQueuePtr = m_eventQueuePtr;
               AutoResetEvent eventToResumeQueueMonitorPtr = m_eventToResumeQueueMonitorPtr;
               m_eventQueueMonitorPtr    = new Thread(() => DoMonitoring(eventQueuePtr, eventToResumeQueueMonitorPtr));
               m_eventQueueMonitorPtr.Priority     = ThreadPriority.Normal;
               m_eventQueueMonitorPtr.IsBackground = true;
               m_eventQueueMonitorPtr.Start();
            }
            m_instanceCount += 1;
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
               // This translator's pending events are removed and disposed before the count drops.
               this.ClearEventQueue();

               m_instanceCount -= 1;
               // The last translator to go stops the thread by enqueueing the stop marker.
               if (0 == m_instanceCount)
                  this.TerminateMonitor();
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

      internal override void Translate(object eventArgsPtr)
      {
         this.TranslateDirectly(new QueuedEvent(this, eventArgsPtr));
      }

      internal void ClearEventQueue()
      {
         if (null != m_eventQueuePtr)
         {
            QueuedEvent eventPtr = null;
            Monitor.Enter(SyncRoot);
            // The index only advances past entries that stay, because RemoveAt shifts later
            // entries down. For a queue of A(this), B(other), C(this), index 0 removes A, B moves
            // to 0 and is kept, index 1 removes C, and the loop ends with Count 1.
            for(int index = 0; index != m_eventQueuePtr.Count; ) {
               eventPtr = m_eventQueuePtr[index];
               if (eventPtr.Translator == this) {
                  m_eventQueuePtr.RemoveAt(index);
                  if (null != eventPtr)
                     eventPtr.Dispose();
               }
               else
               {
                  ++index;
               }
            }
            Monitor.Exit(SyncRoot);
         }
      }

      internal int EventCount {
         get {
            return m_eventQueuePtr.Count;
         }
      }

      protected void TerminateMonitor()
      {
         // A marker with no translator ends DoMonitoring once the thread reaches it, after every
         // event that was queued before it.
         this.TranslateDirectly(new QueuedEvent(null, null));
      }

      private static object SyncRoot {
         get {
            // This is the same object that DoMonitoring locks through its captured list, as long
            // as the static field still refers to that list.
            return ((System.Collections.ICollection)m_eventQueuePtr).SyncRoot;
         }
      }

      private static void DoMonitoring(List<QueuedEvent> eventQueuePtr, AutoResetEvent eventToResumeQueueMonitorPtr)
      {
         QueuedEvent eventPtr = null;
         QueuedEventTranslator translatorPtr = null;
         object eventArgsRef = null;
         object syncRootPtr = ((System.Collections.ICollection)eventQueuePtr).SyncRoot;
         while (true) {
            // Blocks until TranslateDirectly signals, and a single wake can drain several events.
            eventToResumeQueueMonitorPtr.WaitOne();
            while (0 != eventQueuePtr.Count) {
               Monitor.Enter(syncRootPtr);
               eventPtr = eventQueuePtr[0];
               eventQueuePtr.RemoveAt(0);
               Monitor.Exit(syncRootPtr);
               // On the stop marker the thread disposes it and exits, leaving anything queued
               // behind it undelivered.
               if (null == eventPtr.Translator)
               {
                  eventPtr.Dispose();
                  return;
               }

               translatorPtr = eventPtr.Translator;
               eventArgsRef  = eventPtr.Arguments;
               // A handler's exception is dropped here, so the event is still disposed and the
               // thread goes on delivering later events.
               try
               {
                  translatorPtr.TranslateQueued(eventArgsRef);
               }
               catch (Exception)
               {
               }
               finally
               {
                  if (null != eventPtr)
                     eventPtr.Dispose();
               }
            }
            // The AutoResetEvent already cleared itself on wake, and a Set that arrives during
            // draining stays set for the next wait.
         }
      }

      #region Translated Member Call
      abstract protected void TranslateQueued(object eventArgsPtr);
      #endregion

      private void TranslateDirectly(QueuedEvent eventPtr)
      {
         Monitor.Enter(SyncRoot);
         m_eventQueuePtr.Add(eventPtr);
         Monitor.Exit(SyncRoot);
         m_eventToResumeQueueMonitorPtr.Set();

         // Yields the rest of this time slice so the woken monitor thread gets a chance to run.
         System.Threading.Thread.Sleep(0);
      }

      private static Thread m_eventQueueMonitorPtr = null;
      private static AutoResetEvent m_eventToResumeQueueMonitorPtr = null;
      private static List<QueuedEvent> m_eventQueuePtr = null;
      /// <summary>
      /// Counts live translators of every derived type, since all of them share one queue and one
      /// thread.
      /// </summary>
      private static int m_instanceCount = 0;
   }
}
