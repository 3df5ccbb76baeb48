/*
 * Keeps a shared Storage of settings and lets any object register to load, save or create its own
 * part of it. RegisterObject gives each object a BunchStructure, which carries three event lists.
 * LoadFromFile either reads an existing file into storage and raises Load on every bunch, or
 * raises CreateDefault on every bunch when the file is missing. SaveToFile first raises Save on
 * every bunch so handlers write into storage, then writes the file. Objects must register and
 * subscribe before loading, or they miss the call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Web.Services.Description;

namespace ObreVel.Managers
{
    /// <summary>
    /// Event hub for one registered object. Its constructor is internal, so instances come from
    /// OptionsManager.RegisterObject.
    /// </summary>
    public class BunchStructure
    {
        OptionsManager _optionsManager;
        /// <summary>
        /// was the file changed
        /// </summary>
        private bool _IsModified;
        /// <summary>
        /// Becomes true only after CreateDefault is raised. Load, Save and Release reset it to
        /// false.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return _IsModified;
            }
        }

        internal BunchStructure(OptionsManager optionsManager)
        {
            _optionsManager = optionsManager;
        }

        /// <summary>
        /// Release all events
        /// </summary>
        public void Release()
        {

            // GetInvocationList returns a copy, so removing handlers inside the loop is allowed.
            // Each field ends up null once every handler is gone.
            if (OnCreateDefaultEvent != null)
            {
                foreach (OptionsManagerEventHandler handler in OnCreateDefaultEvent.GetInvocationList())
                {
                    OnCreateDefaultEvent -= handler;
                }
            }

            if (OnLoadEvent != null)
            {
                foreach (OptionsManagerEventHandler handler in OnLoadEvent.GetInvocationList())
                {
                    OnLoadEvent -= handler;
                }
            }

            if (OnSaveEvent != null)
            {
                foreach (OptionsManagerEventHandler handler in OnSaveEvent.GetInvocationList())
                {
                    OnSaveEvent -= handler;
                }
            }

            _IsModified = false;
        }

        /// <summary>
        /// Create first structure in DB
        /// </summary>
        private OptionsManagerEventHandler OnCreateDefaultEvent;
        public event OptionsManagerEventHandler CreateDefault
        {
            add
            {
                OnCreateDefaultEvent += value;
            }
            remove
            {
                OnCreateDefaultEvent -= value;
            }
        }
        /// <summary>
        /// Marks the bunch as modified before the handlers run. The handlers receive the owning
        /// manager as sender and the shared storage.
        /// </summary>
        internal void OnCreateDefault(Storage db)
        {
            _IsModified = true;

            if (OnCreateDefaultEvent != null)
            {
                OnCreateDefaultEvent(_optionsManager, db);
            }
        }


        /// <summary>
        /// Load data structure into element
        /// </summary>
        private OptionsManagerEventHandler OnLoadEvent;
        public event OptionsManagerEventHandler Load
        {
            add
            {
                OnLoadEvent += value;

            }
            remove
            {
                OnLoadEvent -= value;

            }
        }
        /// <summary>
        /// Clears the modified flag before raising Load, so handlers that change nothing leave
        /// IsModified false.
        /// </summary>
        internal void OnLoad(Storage db)
        {
            _IsModified = false;

            if (OnLoadEvent != null)
            {
                OnLoadEvent(_optionsManager, db);
            }
        }


        /// <summary>
        /// Save data structure from element
        /// </summary>
        private OptionsManagerEventHandler OnSaveEvent;
        public event OptionsManagerEventHandler Save
        {
            add
            {
                OnSaveEvent += value;

            }
            remove
            {
                OnSaveEvent -= value;

            }
        }
        internal void OnSave(Storage db)
        {
            _IsModified = false;

            if (OnSaveEvent != null)
            {
                OnSaveEvent(_optionsManager, db);
            }
        }

        /// <summary>
        /// The manager looks the bunch up by the sender argument, not by this instance. Only the
        /// exact object used at registration triggers a save; any other value does nothing.
        /// </summary>
        public void Update(object sender)
        {
            _optionsManager.UpdateObject(sender);
        }

        /// <summary>
        /// Unregistering releases all of this bunch's handlers. A later Update with the same sender
        /// then does nothing.
        /// </summary>
        public void UnRegisterObject(object sender)
        {
            _optionsManager.UnRegisterObject(sender);
        }
    }

    /// <summary>
    /// Options manager
    /// </summary>
    public class OptionsManager
    {
        private string _defaultFileName;
        /// <summary>
        /// Used by the parameterless SaveToFile and LoadFromFile overloads.
        /// </summary>
        public string DefaultFileName
        {
            get
            {
                return _defaultFileName;
            }
            set
            {
                _defaultFileName = value;
            }
        }

        public OptionsManager(string defaultFileName)
        {
            _defaultFileName = defaultFileName;
        }

        /// <summary>
        /// All handlers
        /// </summary>
        private Dictionary<object, BunchStructure> bunchs = new Dictionary<object,BunchStructure>();

        /// <summary>
        /// Database
        /// </summary>
        Storage storage = new Storage();

        /// <summary>
        /// Register element
        /// </summary>
        public BunchStructure RegisterObject(object sender)
        {
            // Idempotent per key: registering the same sender again returns the existing bunch, so
            // subscribing again adds duplicate handlers. Keys use the sender's Equals and
            // GetHashCode, and a null sender makes the dictionary throw.
            BunchStructure bunch = null;
            if (!bunchs.TryGetValue(sender, out bunch))
            {
                bunch = new BunchStructure(this);
                bunchs.Add(sender, bunch);
            }

            return bunch;
        }

        /// <summary>
        /// Unregister element
        /// </summary>
        public void UnRegisterObject(object sender)
        {
            // An unknown sender is a no-op, since Remove just returns false.
            BunchStructure bunch = null;
            if (bunchs.TryGetValue(sender, out bunch))
            {
                bunch.Release();
            }
            bunchs.Remove(sender);
        }

        /// <summary>
        /// Update element
        /// </summary>
        public void UpdateObject(object sender)
        {
            // Raises Save into the in-memory storage only. Nothing reaches disk until SaveToFile
            // runs.
            BunchStructure bunch = null;
            if (bunchs.TryGetValue(sender, out bunch))
            {
                bunch.OnSave(storage);
            }
        }

        /// <summary>
        /// Save data to file
        /// </summary>
        /// <param name="FileName"></param>
        public void SaveToFile(string FileName)
        {
            // An exception from any Save handler or from writing stops the remaining steps and is
            // swallowed, so the caller cannot tell a failed save from a successful one.
            try
            { 
                //save data
                foreach(KeyValuePair<object, BunchStructure> kvp in bunchs)
                {
                    // Each handler writes its own fields into the one shared storage. Sections
                    // with the same name from different objects therefore land in the same table.
                    kvp.Value.OnSave(storage);
                }
                storage.SaveToFile(FileName);
            }
            catch
            {
                return;
            }
        }

        public void SaveToFile()
        {
            SaveToFile(_defaultFileName);
        }

        /// <summary>
        /// Load data from file
        /// </summary>
        /// <param name="FileName"></param>
        public void LoadFromFile(string FileName)
        {
            // Unlike saving, nothing is caught here, so a read error or a throwing handler reaches
            // the caller. Storage.LoadFromFile clears the rows and then reads the XML.
            if (System.IO.File.Exists(FileName))
            {
                //load data from file
                storage.LoadFromFile(FileName);

                //load data
                foreach (KeyValuePair<object, BunchStructure> kvp in bunchs)
                {
                    kvp.Value.OnLoad(storage);
                }
            }
            else
            {
                //create default data
                foreach (KeyValuePair<object, BunchStructure> kvp in bunchs)
                {
                    // With no file, storage keeps whatever it already held, and every bunch is
                    // marked modified.
                    kvp.Value.OnCreateDefault(storage);
                }
            }
        }

        public void LoadFromFile()
        {
            LoadFromFile(_defaultFileName);
        }
    }
}
