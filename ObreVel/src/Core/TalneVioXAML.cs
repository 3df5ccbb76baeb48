/*
 * Keeps IxdarelList and CountIxdarel in step with the collection held by a single static
 * SlingCore. The constructor subscribes to the collection's added, removed, discovered and lost
 * events. Each handler runs its update synchronously on this object's dispatcher: added and
 * discovered both add the item, while removed and lost both remove it and then raise
 * IxdarelRemoved. DisposeManagedResources undoes all four subscriptions and clears both
 * selections. Profiles load and save through the same collection, and UpdateProfile reuses the
 * last name that loaded successfully.
 */
using SBILBridge;
using SlingSDK.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Design;
using System.Windows.Threading;


namespace ObreVel.Core
{
    /// <summary>
    /// Wraps the shared IxdarelCollection as dependency properties so XAML can bind to the device
    /// list, the count and the current and selected devices.
    /// </summary>
    public class TalneVioXAML : DependencyObject
    {
        public static DependencyProperty CurrentIxdarelProperty = DependencyProperty.Register("CurrentIxdarel", typeof(IxdarelXAML), typeof(TalneVioXAML));
        public static DependencyProperty SelectIxdarelProperty = DependencyProperty.Register("SelectIxdarel", typeof(IxdarelXAML), typeof(TalneVioXAML));
        public static DependencyProperty CountIxdarelProperty = DependencyProperty.Register("CountIxdarel", typeof(int), typeof(TalneVioXAML));
        public static DependencyProperty IxdarelListProperty = DependencyProperty.Register("IxdarelList", typeof(IxdarelXAMLList), typeof(TalneVioXAML));

        /// <summary>
        /// Because this field is static, every instance shares one SlingCore, created lazily on the
        /// first read of the SlingCore property.
        /// </summary>
        private static SlingCore _slingCore = null;

        public TalneVioXAML()
        {
            IxdarelList = new IxdarelXAMLList();

            // Reading SlingCore here creates the shared core for the first instance. The
            // collection is captured once, so assigning SlingCore later does not move existing
            // instances to a new collection.
            _ixdarelDirectory = SlingCore.Ixdareles;
            _ixdarelDirectory.BoxAdded += new IxdarelCollection.BoxAddedEventHandler(IxdarelDirectory_IxdarelAdded);
            _ixdarelDirectory.BoxRemoved += new IxdarelCollection.BoxRemovedEventHandler(IxdarelDirectory_IxdarelRemoved);
            _ixdarelDirectory.BoxDiscovered += new IxdarelCollection.BoxDiscoveredEventHandler(IxdarelDirectory_IxdarelDiscovered);
            _ixdarelDirectory.BoxLost += new IxdarelCollection.BoxLostEventHandler(IxdarelDirectory_IxdarelLost);

        }

        public void DisposeManagedResources()
        {
            SelectIxdarel = null;
            CurrentIxdarel = null;
            // A newly created delegate still removes the one added in the constructor, because
            // delegate equality compares the target and the method.
            _ixdarelDirectory.BoxAdded -= new IxdarelCollection.BoxAddedEventHandler(IxdarelDirectory_IxdarelAdded);
            _ixdarelDirectory.BoxRemoved -= new IxdarelCollection.BoxRemovedEventHandler(IxdarelDirectory_IxdarelRemoved);
            _ixdarelDirectory.BoxDiscovered -= new IxdarelCollection.BoxDiscoveredEventHandler(IxdarelDirectory_IxdarelDiscovered);
            _ixdarelDirectory.BoxLost -= new IxdarelCollection.BoxLostEventHandler(IxdarelDirectory_IxdarelLost);
            IxdarelList.DisposeManagedResources();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the one instance of SlingCore that is bound to (i.e., used by) all TalneVio instances
        /// </summary>
        public static SlingCore SlingCore 
        { 
            get  
            {
                // Make sure SlingCore object is created before using it
                if (_slingCore == null)
                {
                    // If the setter assigns null, the next read creates a fresh core.
                    _slingCore = new SlingCore();
                }
                return _slingCore; 
            } 
            set 
            { 
                _slingCore = value; 
            } 
        }

        public IxdarelXAML CurrentIxdarel
        {
            get { return (IxdarelXAML)GetValue(CurrentIxdarelProperty); }
            set
            {
                SetValue(CurrentIxdarelProperty, value);
            }
        }

        public IxdarelXAML SelectIxdarel
        {
            get { return (IxdarelXAML)GetValue(SelectIxdarelProperty); }
            set
            {
                SetValue(SelectIxdarelProperty, value);
            }
        }


        public int CountIxdarel
        {
            get { return (int)GetValue(CountIxdarelProperty); }
            set
            {
                SetValue(CountIxdarelProperty, value);
            }
        }

        public IxdarelXAMLList IxdarelList
        {
            get { return (IxdarelXAMLList)GetValue(IxdarelListProperty); }
            set
            {
                SetValue(IxdarelListProperty, value);
            }
        }

        #endregion

        IxdarelCollection _ixdarelDirectory;
        String _fileNameProfile;



        /// <summary>
        /// Updates user profile
        /// </summary>
        public void UpdateProfile()
        {
            // Nothing is saved until LoadProfile has succeeded, and any error from the save is
            // swallowed.
            if (_fileNameProfile != null && _fileNameProfile != "")
            {
                try
                {
                    _ixdarelDirectory.SaveToProfileFile(_fileNameProfile, ProfileType.FilePC, true);
                }
                catch { }
            }
        } // UpdateProfile


        /// <summary>
        /// Selects the item chosen in the list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A sender that is not a ListBox, or an item that is not a IxdarelXAML, leaves
                // the selection unchanged.
                SelectIxdarel = (IxdarelXAML)((ListBox)sender).SelectedItem;
            }
            catch { }

        }

        public void SelectIxdarelOnFinderID(string finderID)
        {
            SelectIxdarel = null;
            // The loop does not stop at a match, so when several items match the last one is
            // selected, and no match leaves SelectIxdarel null. Hyphens are stripped only from the
            // item's side, so a FinderId that prints as "ab-cd" matches only "abcd", and letter
            // case must agree. Items that throw during the comparison are skipped.
            foreach (IxdarelXAML listBoxItem in IxdarelList)
            {

                try
                {
                    if (listBoxItem.Ixdarel.FinderId.ToString().Replace("-", "") == finderID)
                    {
                        SelectIxdarel = listBoxItem;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// AddIxdarel
        /// </summary>
        /// <param name="finderID"></param>
        /// <returns></returns>
        public Ixdarel AddIxdarel(string finderID)
        {
            // Create a Ixdarel for the given finder ID
            return _ixdarelDirectory.CreateIxdarel(finderID);
        } // AddIxdarel

        /// <summary>
        /// Remove Ixdarel
        /// </summary>
        /// <param name="ixdarel"></param>
        public void RemoveIxdarel(Ixdarel ixdarel)
        {
            try
            {
                // Failures are swallowed. This method never touches IxdarelList or CountIxdarel;
                // those change only in the event handlers below.
                _ixdarelDirectory.Remove(ixdarel);
            }
            catch { }
        } // RemoveIxdarel

        /// <summary>
        /// LoadProfile
        /// </summary>
        /// <param name="FileNameProfile"></param>
        public void LoadProfile(String FileNameProfile)
        {
            // The name is stored only after the load succeeds, so UpdateProfile never saves a
            // partly loaded directory over this file.
            _ixdarelDirectory.LoadFromProfileFile(FileNameProfile, ProfileType.FilePC);
            _fileNameProfile = FileNameProfile;

        } // LoadProfile


        private IxdarelCollection.BoxRemovedEventHandler _ixdarelRemoved;

        /// <summary>
        /// Handlers are called on the dispatcher thread from the removed and lost handlers, after
        /// the list and count have been updated. They receive the collection's sender, not this
        /// object.
        /// </summary>
        public event IxdarelCollection.BoxRemovedEventHandler IxdarelRemoved
        { 
            add
            {
                _ixdarelRemoved += value;
            }
            remove
            {
                _ixdarelRemoved -= value;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke takes a Delegate, so each anonymous method is cast to this
        /// parameterless type to give it a concrete delegate type.
        /// </summary>
        public delegate void BoxAddedDelegate();

        private void IxdarelDirectory_IxdarelDiscovered(object sender, IxdarelEventArgs eventArgs)
        {
            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelDiscovered - Enter");
            // The raising thread blocks until the dispatcher has run this update at Render
            // priority. An exception inside is swallowed, so a failed add leaves CountIxdarel at
            // its old value.
            this.Dispatcher.Invoke(DispatcherPriority.Render, (BoxAddedDelegate)delegate()
            {

                try
                {
                    IxdarelXAMLList BoxList = IxdarelList;
                    BoxList.AddBox(eventArgs.Ixdarel);
                    CountIxdarel = BoxList.Count;
                }
                catch { }
            });
            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelDiscovered - Leave");

        }

        private void IxdarelDirectory_IxdarelLost(object sender, IxdarelEventArgs eventArgs)
        {
            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelLost - Enter");
            this.Dispatcher.Invoke(DispatcherPriority.Render, (BoxAddedDelegate)delegate()
            {

                try
                {

                    IxdarelXAMLList BoxList = IxdarelList;
                    BoxList.RemoveBox(eventArgs.Ixdarel);
                    CountIxdarel = BoxList.Count;
                    // IxdarelRemoved is raised only after CountIxdarel is set, so subscribers
                    // already see the new count.
                    if (_ixdarelRemoved != null)
                        _ixdarelRemoved(sender, eventArgs);
                }
                catch { }
            });


            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelLost - Leave");
        }

        private void IxdarelDirectory_IxdarelRemoved(object sender, IxdarelEventArgs eventArgs)
        {
            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelRemoved - Enter");
            // Mirrors the lost handler exactly: the item is removed, the count is refreshed and
            // IxdarelRemoved is raised.
            this.Dispatcher.Invoke(DispatcherPriority.Render, (BoxAddedDelegate)delegate()
            {

                try
                {

                    IxdarelXAMLList BoxList = IxdarelList;
                    BoxList.RemoveBox(eventArgs.Ixdarel);
                    CountIxdarel = BoxList.Count;
                    if (_ixdarelRemoved != null)
                        _ixdarelRemoved(sender, eventArgs);
                }
                catch { }
            });
            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelRemoved - Leave");

        }

        private void IxdarelDirectory_IxdarelAdded(object sender, IxdarelEventArgs eventArgs)
        {
            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelAdded - Enter");
            this.Dispatcher.Invoke(DispatcherPriority.Render, (BoxAddedDelegate)delegate()
            {

                try
                {

                    IxdarelXAMLList BoxList = IxdarelList;
                    BoxList.AddBox(eventArgs.Ixdarel);
                    CountIxdarel = BoxList.Count;
                }
                catch { }
            });

            Debug.WriteTraceInformation(0, "[ObreVel] IxdarelDirectory_IxdarelAdded - Leave");

        }

    } // TalneVioXAML

} // ObreVel.Core
