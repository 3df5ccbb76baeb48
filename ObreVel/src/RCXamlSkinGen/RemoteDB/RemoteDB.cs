/*
 * Holds remote-control definitions and key data read from XML. Initialize first loads the default
 * remote from Default.spr, then one remote from each other subdirectory, each built with the
 * default as its argument. SelectRemoteControl then chooses by ID or by best match. Separately,
 * LoadRemotes reads remote.xml from each subdirectory into the Links and KeyMaps tables, where
 * later entries with the same key replace earlier ones. GetRemoteLinks turns the links into a map
 * from remote name to link key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Xml;

namespace RCXamlSkinGen.RemoteDB
{
    public class RemoteDB
    {
        private const string defaultDirectory = "Default.spr";
        private const string remoteFileName = "remote.xml";

        private Hashtable Links = new Hashtable();
        private Hashtable KeyMaps = new Hashtable();
        private Hashtable Strings = new Hashtable();
        private Hashtable Shortcuts = new Hashtable();

        private Hashtable CurrentKeyMap;

        private AVRemoteControl defaultRemote;
        private System.Collections.ArrayList remotes;


        public RemoteDB()
        {
            defaultRemote = new AVRemoteControl();
            remotes = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Joins with a backslash and adds no checks: "C:\R" and "remote.xml" give
        /// "C:\R\remote.xml", and a path that already ends in a backslash gets a second one.
        /// </summary>
        private string AppendFileName(string path, string file)
        {
            return path + @"\" + file;
        }
        /// <summary>
        /// Reset empties the list, but the same default object is initialized again. Because the
        /// default is added first, the result is true whenever the default initializes; directories
        /// that fail to initialize are simply left out.
        /// </summary>
        public bool Initialize(string pszPathName, string pszBlasterID, string pszDeviceType, string pszDeviceBrand, string pszIRCode)
        {
            Reset();

            if (!defaultRemote.Initialize(AppendFileName(pszPathName, defaultDirectory), pszBlasterID, pszDeviceType, pszDeviceBrand, pszIRCode))
                return false;

            remotes.Add(defaultRemote);

            string[] dirs = System.IO.Directory.GetDirectories(pszPathName);

            foreach (string directory in dirs)
            {
                // The last path segment is compared with "Default.spr" by exact, case-sensitive
                // match, so the default directory is not loaded a second time.
                if (directory.Substring(directory.LastIndexOf('\\') + 1) != defaultDirectory)
                {
                    AVRemoteControl remote = new AVRemoteControl(defaultRemote);
                    if (remote.Initialize(directory, pszBlasterID, pszDeviceType, pszDeviceBrand, pszIRCode))
                        remotes.Add(remote);
                }
            }
            return remotes.Count > 0;
        }

        private bool IsInitialized()
        {
            return defaultRemote.IsInitialized();
        }

        /// <summary>
        /// Returns false only when the default is not initialized, and pRemote is then unchanged.
        /// An exact ID match returns at once; an empty ID skips that test. Otherwise the
        /// non-default remote with the highest GetMatch wins, in the enum's numeric order. Because
        /// the test is &lt;=, ties go to the later remote: if B and C share the top match, C is
        /// chosen. The default is returned only when no other remote passes the test.
        /// </summary>
        public bool SelectRemoteControl(string pszPreferedID, ref AVRemoteControl pRemote)
        {
            if (!IsInitialized())
                return false;

            int iMatch	= -1;
            AVRemoteControl.EMatch eMatch = AVRemoteControl.EMatch.matchNone;

            for (int i = 0; i < remotes.Count; i++ )
            {
                pRemote	= (AVRemoteControl)remotes[i];
                if ((pszPreferedID.Length > 0) && (pRemote.GetID() == pszPreferedID))
                    return true;

                // Select remote
                if ((pRemote != defaultRemote) && (eMatch <= pRemote.GetMatch()))
                {
                    iMatch	= i;
                    eMatch	= pRemote.GetMatch();
                }
            }
            
	        if ((iMatch) >= 0)
	        {
                pRemote	= (AVRemoteControl)remotes[iMatch];
		        return true;
	        }

            pRemote	= defaultRemote;
	        return true;
        }

        /// <summary>
        /// Only immediate subdirectories are scanned, and those without remote.xml are skipped. The
        /// tables are never cleared here, so repeated calls merge into what is already loaded.
        /// </summary>
        public void LoadRemotes(string path)
        {
            string[] dirs = System.IO.Directory.GetDirectories(path);

            foreach (string directory in dirs)
            {
                string fileName = directory + "\\" + remoteFileName;

                if (System.IO.File.Exists(fileName))
                {
                    ParseRemote(fileName);
                }
            }
        }

        public void Reset()
        {
            remotes.Clear();           
        }

        void ParseRemote(string xmlFileName)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched.
            doc.XmlResolver = null;
            doc.Load(xmlFileName);
            System.Xml.XmlNode root = doc.DocumentElement;
            // Links and KeyMaps elements must be present under the root: SelectSingleNode gives
            // null for a missing one, and the loaders read ChildNodes from it.
            LoadLinks(root.SelectSingleNode("Links"));
            LoadKeyMaps(root.SelectSingleNode("KeyMaps"));
        }

        /// <summary>
        /// The returned count includes every child node, such as comments and whitespace, not just
        /// Link elements.
        /// </summary>
        int LoadLinks(System.Xml.XmlNode node)
        {
          System.Xml.XmlNodeList  nl = node.ChildNodes;
          for(int i = 0; i < nl.Count; i++)
          {
            node = nl.Item(i);
            String childName = node.Name;
            if (childName == "Link")
            {
                RemoteLink link = new RemoteLink();
                link.k = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "k");
                link.remote = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "remote");
                link.keymap = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "keymap");

                // Removing before adding makes the last Link with a given k win; Hashtable.Add
                // alone would throw on the duplicate.
                if (this.Links.ContainsKey(link.k))
                {
                    this.Links.Remove(link.k);
                }
                this.Links.Add(link.k, link);
            }
          }
          return nl.Count;
        }


        int LoadKeyMaps(System.Xml.XmlNode parent)
        {

          System.Xml.XmlNodeList  nl = parent.ChildNodes;
          for(int i = 0; i < nl.Count; i++)
          {
            System.Xml.XmlNode node = nl.Item(i);
            String childName = node.Name;
            if (childName == "KeyMap")
            {
                String id = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "id");
                if (this.KeyMaps.ContainsKey(id))
                {
                  this.KeyMaps.Remove(id);
                }
                this.KeyMaps.Add(id, LoadKeyMap(node));
            }
          }
          return nl.Count;
        }


        /// <summary>
        /// Builds one table keyed by cmd with the key as its value; a repeated cmd inside one
        /// KeyMap makes Hashtable.Add throw.
        /// </summary>
        Hashtable LoadKeyMap(System.Xml.XmlNode parent)
        {
            Hashtable keyMap = new Hashtable();
            System.Xml.XmlNodeList nl = parent.ChildNodes;
            for(int i = 0; i < nl.Count; i++)
            {
              System.Xml.XmlNode node = nl.Item(i);
              String childName = node.Name;
              if (childName == "Map")
              {
                string key = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "key");
                string cmd = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "cmd");
                keyMap.Add(cmd, key);
              }
            }
            return keyMap;
        }


        int LoadStrings(System.Xml.XmlNode node)
        {
          System.Xml.XmlNodeList  nl = node.ChildNodes;
          for(int i = 0; i < nl.Count; i++)
          {
            node = nl.Item(i);
            String childName = node.Name;
            if (childName == "String")
            {
              String cmd = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "cmd");
              String value = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "value");
              // There is no removal before Add, so a repeated cmd throws, unlike Links and
              // KeyMaps.
              this.Strings.Add(cmd, value);
            }
          }
          return nl.Count;
        }

        int LoadShortcuts(System.Xml.XmlNode node)
        {
          System.Xml.XmlNodeList  nl = node.ChildNodes;
          for(int i = 0; i < nl.Count; i++)
          {
            node = nl.Item(i);
            String childName = node.Name;
            if (childName == "Shortcut")
            {
              String cmd = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node, "cmd");
              String keys = ObreVel.Utilities.XamlHelpers.GetXmlAttribute(node,"keys");
              // As in LoadStrings, a repeated cmd makes Add throw.
              this.Shortcuts.Add(cmd, keys);
            }
          }
          return nl.Count;
        }

        /// <summary>
        /// Keeps one link key per remote name. Hashtable enumeration order is not defined, so for
        /// links k1→A, k2→A and k3→B the result maps A to either k1 or k2, and B to k3.
        /// </summary>
        public Hashtable GetRemoteLinks()
        {
          Hashtable remoteFileNames = new Hashtable();
          foreach (string key in this.Links.Keys)
          {
            RemoteLink l = (RemoteLink)this.Links[key];
            if (!remoteFileNames.Contains(l.remote))
              remoteFileNames.Add(l.remote, key);
          }
          return remoteFileNames;
        }
    }
}
