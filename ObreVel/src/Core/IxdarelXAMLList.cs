/*
 * Keeps one IxdarelXAML wrapper per Ixdarel, matched by reference, in an observable collection.
 * Setting either auto flag starts a shared 100 ms timer, and clearing both stops and drops it.
 * Each tick can refresh every wrapper's properties and, on a slower cycle, reopen each one's
 * session.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

using ObreVel.Controls;
using ObreVel.Managers;
using SlingSDK.Core;

using Microsoft.Win32.SafeHandles;
using System.Windows.Controls;
using System.Windows;

namespace ObreVel.Core
{
	#region SemiBoolean
    public static class SemiBoolean
    {
        public static string __True  = "True";
        public static string __False = "False";
        public static string __Null  = "Null";
    }
	#endregion

	#region IxdarelXAMLList
    /// <summary>
    /// An observable list that wraps each Ixdarel and can refresh the entries on a shared timer.
    /// </summary>
    public class IxdarelXAMLList : System.Collections.ObjectModel.ObservableCollection<IxdarelXAML>
    {
        #region Private Members
		
        private int _ticksCounter;
        private System.Windows.Forms.Timer _statTimer;

		private bool _ixdarelAutoSessionOpen;
        private bool _ixdarelAutoUpdateProperties;
		
        #endregion

        public IxdarelXAMLList()
        {
        }

        #region Private Methods

        private void StatTimer_Tick(object sender, EventArgs e)
        {                 
            // The counter runs 0..11 and wraps, so it equals 10 once every 12 ticks, about every
            // 1.2 s at a 100 ms interval. The first session open comes on the tenth tick.
            _ticksCounter = _ticksCounter > 10 ? 0 : _ticksCounter + 1;

            for (int ii = 0; ii < this.Count; ii++)
            {
				// Each wrapper is wrapped in its own try, so a failing one does not stop the rest.
				try
				{
					if (IxdarelAutoUpdateProperties)
						this[ii].UpdateProperties();

					if (_ticksCounter == 10 && IxdarelAutoSessionOpen)
						this[ii].IxdarelSessionOpen();
				}
				catch { }
			}  
        }

		private void SetTimer()
		{
			// Called by both flag setters. The timer is created once and reused while either flag
			// stays set.
			if (this.IxdarelAutoSessionOpen || this.IxdarelAutoUpdateProperties)
			{
                if (_statTimer == null)
                {
                    _statTimer = new System.Windows.Forms.Timer();
                    _statTimer.Interval = 100;
                    _statTimer.Tick += new EventHandler(StatTimer_Tick);
                }
                
                _statTimer.Start();
			}
			else
			{
                if (_statTimer != null)
                {
                    _statTimer.Stop();
                    _statTimer = null;
                }
			}
		}

        #endregion

		#region Public Methods

		/// <summary>
		/// The flags keep their values, so setting one later builds a new timer through SetTimer.
		/// </summary>
		public void DisposeManagedResources()
		{
			if (_statTimer != null)
            {
				_statTimer.Stop();
                _statTimer = null;
            }

			this.Clear();
		}

		public bool IxdarelAutoSessionOpen
		{
			get { return _ixdarelAutoSessionOpen; }
			set
			{
				_ixdarelAutoSessionOpen = value;
				SetTimer();
			}
		}

        public bool IxdarelAutoUpdateProperties
		{
            get { return _ixdarelAutoUpdateProperties; }
			set
			{
                _ixdarelAutoUpdateProperties = value;
				SetTimer();
			}
		}

        public void RemoveBox(Ixdarel ixdarel)
        {
            Trace.TraceInformation("Ixdarel removed : " + ixdarel.Alias);

			// Only the first matching wrapper is removed, and the break comes right after RemoveAt
			// so the shifted indexes are never used.
			for (int ii = 0; ii < this.Count; ii++)
			{
				try
				{
					if (this[ii].Ixdarel == ixdarel)
					{
						this.RemoveAt(ii);
						break;
					}
				}
				catch { }
			}            
        }

        public void AddBox(Ixdarel ixdarel)
        {
            Trace.TraceInformation("Ixdarel added : " + ixdarel.Alias);

            // Wrappers are matched by reference, so adding the same Ixdarel twice is a no-op.
            for (int ii = 0; ii < this.Count; ii++)
			{
				if (this[ii].Ixdarel == ixdarel)
				{
					return;
				}
			}
            
			this.Add(new IxdarelXAML(ixdarel));
        }
		#endregion
	}
	#endregion
}
