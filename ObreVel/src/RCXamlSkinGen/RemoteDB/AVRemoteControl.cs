/*
 * Reads a remote-control database, remote.xml in a given folder, and resolves IR key codes,
 * command ids and command display info for a device given by type, brand and IR code. Initialize
 * loads the document, lets Match pick the most specific Link for the device, then walks key maps
 * from that device id down to Global, filling the key-to-command, command-to-key and command-info
 * caches that GetIRKey, GetCommand and GetCommandInfo read. An optional default instance supplies
 * strings, shortcuts and key maps the instance's own file lacks, and answers lookups its caches
 * miss. LoadRemoteControl is a separate path that parses the same file into plain Hashtables by
 * section.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using ObreVel.Utilities;

namespace RCXamlSkinGen
{
    namespace RemoteDB
    {
        /// <summary>
        /// An instance built with another as its default consults its own document first and the
        /// default's second; key maps read from the default are written into the calling instance's
        /// caches, not the default's.
        /// </summary>
        public class AVRemoteControl
        {
            /// <summary>
            /// Skin name GetSkinName falls back on when the matched Link has an empty remote
            /// attribute.
            /// </summary>
            private const string defaultRemoteControl = "Default_RedLine.sps";

            /// <summary>
            /// Ranks how specific the Link chosen by Match is, from no match up to level 4, where
            /// type, brand and IR code all matched.
            /// </summary>
            public enum EMatch
            {
                matchNone,
                matchLevel1,
                matchLevel2,
                matchLevel3,
                matchLevel4,
            }

            public struct Shortcut
            {
                public UInt32 uFlags;
                public string strKey;
                public string strCmdId;
            }

            /// <summary>
            /// Display data for one command: name and category come from the command's Strings
            /// entry, strShortcut from the keys attribute of its Shortcuts entry.
            /// </summary>
            public struct SCmdInfo
            {
                public string strName;
                public string strCategory;
                public string strShortcut;
            }

            /// <summary>
            /// Name of the database file looked for inside the folder passed to LoadRemoteControl
            /// or Initialize.
            /// </summary>
            private const string remoteFileName = "remote.xml";

            private const string CFG_LINK_PATH = "RemoteDB/Links/Link";
            private const string CFG_LINK_ATTR_KEY = "k";
            private const string CFG_LINK_ATTR_REMOTE = "remote";
            private const string CFG_LINK_ATTR_KEYMAP = "keymap";
            private const string CFG_REMOTE_PATH = "RemoteDB/Remotes/Remote";
            private const string CFG_REMOTE_ATTR_GUID = "guid";
            private const string CFG_REMOTE_ATTR_NAME = "name";
            private const string CFG_REMOTE_ATTR_LAYOUT = "Layout";
            private const string CFG_STRING_PATH = "RemoteDB/Strings/String";
            private const string CFG_STRING_ATTR_ID = "cmd";
            private const string CFG_STRING_ATTR_VALUE = "value";
            private const string CFG_SHORTCUT_PATH = "RemoteDB/Shortcuts/Shortcut";
            private const string CFG_SHORTCUT_ATTR_ID = "cmd";
            private const string CFG_SHORTCUT_ATTR_KEYS = "keys";

            //	map <k,RemoteLink>
            private Hashtable Links;

            // map <keymap#.map#, map>
            private Hashtable KeyMaps;

            //	map <key, value>
            private Hashtable Strings;

            //	map <key, value>
            private Hashtable Shortcuts;

            // CmdId, ucIRKey
            private Hashtable CurrentKeyMap;

            // Cached results for IR Key <-> Command Id mapping
            private Hashtable mapIRKeyToCmd;
            private Hashtable mapCmdToIRKey;

            // Cached results for Command Id to strings
            private Hashtable mapCmdToInfo;

            /// <summary>
            /// Second half of every KeyMap id searched by LoadKeyMap: map id "TV_A" with this set
            /// to "2" selects KeyMap "TV_A.2".
            /// </summary>
            private String strKeyMapID;
            private String strDeviceType;
            private String strDeviceBrand;
            private String strIRCode;

            private String strFile;
            /// <summary>
            /// Value of the remote attribute on the Link that Match chose; GetSkinName builds the
            /// skin name from it.
            /// </summary>
            private String strRemoteNodeId;

            private String strGUID;
            private String strName;
            private String strBands;
            private bool bDefault;

            // Now the critical state
            private EMatch eMatch;

            /// <summary>
            /// Document every XPath lookup runs against; LookupAttribute returns false while it is
            /// null.
            /// </summary>
            private XmlDocument doc;
            private XmlNode root;

            /// <summary>
            /// Optional fallback instance, set only by the second constructor.
            /// </summary>
            private AVRemoteControl pDefault;

            public AVRemoteControl()
            {
                Links = new Hashtable(); KeyMaps = new Hashtable(); Strings = new Hashtable(); Shortcuts = new Hashtable();

                CurrentKeyMap = new Hashtable();

                mapIRKeyToCmd = new Hashtable(); mapCmdToIRKey = new Hashtable(); mapCmdToInfo = new Hashtable();
            }

            public AVRemoteControl(AVRemoteControl Default)
            {
                pDefault = Default;
                Links = new Hashtable(); KeyMaps = new Hashtable(); Strings = new Hashtable(); Shortcuts = new Hashtable();

                CurrentKeyMap = new Hashtable();

                mapIRKeyToCmd = new Hashtable(); mapCmdToIRKey = new Hashtable(); mapCmdToInfo = new Hashtable();
            }

            public EMatch GetMatch()
            {
                return eMatch;
            }

            public string GetID()
            {
                return strGUID;
            }

            /// <summary>
            /// Characters other than letters, digits, underscore and dot become underscores, so "My
            /// Remote-1.sps" gives "My_Remote_1.sps"; an instance whose last match found nothing
            /// returns an empty name.
            /// </summary>
            public string GetSkinName()
            {
                if (eMatch != EMatch.matchNone)
                {
                    String skinName = strRemoteNodeId.Length > 0 ? strRemoteNodeId : defaultRemoteControl;
                    skinName = Regex.Replace(skinName, @"[^\w\d\.]", "_");
                    return skinName;
                }

                return "";
            }

            public void LoadRemoteControl(string remoteDB)
            {
                // Folder and file name are joined with a backslash; when the file is missing
                // nothing is loaded and the instance is left unchanged.
                string xmlFile = remoteDB + "\\" + remoteFileName;
                if (File.Exists(xmlFile))
                {
                    ParseRemote(xmlFile);
                }
            }

            /// <summary>
            /// Order matters: Reset clears caches from an earlier call, Match must run on the
            /// freshly loaded document, and the device fields must be set before LoadKeyMap, which
            /// builds its ids from them. Returns false when the file is missing, the device type is
            /// empty or no Link matches.
            /// </summary>
            public Boolean Initialize(String pszCabinet, String pszKeyMapID, String pszDeviceType, String pszDeviceBrand, String pszIRCode)
            {
                Reset();

                Boolean bInitialized = false;

                String xmlFile = pszCabinet + "\\" + remoteFileName;
                doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;

                if (!File.Exists(xmlFile))
                {
                    return false;
                }

                doc.Load(xmlFile);

                root = doc.DocumentElement;
                // Match writes the chosen Link's remote attribute into strRemoteNodeId and reports
                // how specific the match was.
                eMatch = Match("remote", pszDeviceType, pszDeviceBrand, pszIRCode, ref strRemoteNodeId);
                if (eMatch == EMatch.matchNone) // no match
                {
                    return false;
                }

                strFile = pszCabinet;
                strDeviceType = pszDeviceType;
                strDeviceBrand = pszDeviceBrand;
                strKeyMapID = pszKeyMapID;
                strIRCode = pszIRCode;

                bInitialized = LoadKeyMap();

                if (!bInitialized)
                {
                    Reset();
                    return bInitialized;
                }

                return true;
            }

            /// <summary>
            /// Loads key maps from the most specific device id down to Global; because a key
            /// already present in mapIRKeyToCmd is skipped, the first map that binds a key wins.
            /// Returns true even when no map loaded anything.
            /// </summary>
            private bool LoadKeyMap()
            {
                string deviceId = String.Format("{0}.{1}.{2}", strDeviceType, strDeviceBrand, strIRCode);
                LoadKeyMap(deviceId);

                deviceId = String.Format("{0}.{1}", strDeviceType, strDeviceBrand);
                LoadKeyMap(deviceId);

                deviceId = String.Format("{0}.*.{1}", strDeviceType, strIRCode);
                LoadKeyMap(deviceId);

                deviceId = strDeviceType;
                LoadKeyMap(deviceId);

                // Global
                LoadKeyMap("");

                return true;
            }

            /// <summary>
            /// Fills tsInfo from the command's Strings entry, taking pDefault's entry when this
            /// document's value is empty; fails for an empty id, an entry missing from this
            /// document or an empty value.
            /// </summary>
            private bool LoadCommandInfo(String pszCmdId, ref SCmdInfo tsInfo)
            {
                if (pszCmdId.Length == 0)
                {
                    return false;
                }

                String strValue = string.Empty;
                Boolean bLookup = LookupString(pszCmdId, ref strValue);
                if (!bLookup)
                {
                    return bLookup;
                }

                if (strValue.Length == 0)
                {
                    return false;
                }

                // The value has the form "name;category": "Play ; Transport" gives name "Play" and
                // category "Transport", later parts are ignored, and a value without ';' leaves
                // the category empty.
                string[] values = strValue.Split(';');

                if (values.Length > 0)
                {
                    tsInfo.strName = values[0].Trim();
                }
                else
                {
                    tsInfo.strName = string.Empty;
                }

                if (values.Length > 1)
                {
                    tsInfo.strCategory = values[1].Trim();
                }
                else
                {
                    tsInfo.strCategory = string.Empty;
                }

                // The shortcut lookup result is not checked, so a command without a Shortcuts
                // entry still counts as loaded, with strShortcut left as it was.
                LookupAttribute("RemoteDB/Shortcuts/Shortcut", "cmd", pszCmdId, "keys", ref tsInfo.strShortcut, pDefault);

                return true;
            }

            /// <summary>
            /// Runs against this instance's document and key-map id but stores results in target,
            /// which is how a default instance fills its caller's caches. An empty device id
            /// selects the Global map; otherwise the Link's keymap attribute names the map, and a
            /// device id with no Link returns false.
            /// </summary>
            private bool LoadKeyMap(String deviceId, AVRemoteControl target)
            {
                string strMapID = string.Empty;

                if (deviceId.Length > 0)
                {
                    Boolean bLookup = LookupAttribute("RemoteDB/Links/Link", "k", deviceId, "keymap", ref strMapID);
                    if (bLookup == false)
                    {
                        return bLookup;
                    }
                }
                else
                {
                    strMapID = "Global";
                }

                int count = 0;

                // With keymap attribute "TV_A" and strKeyMapID "2", this selects the Map children
                // of the KeyMap whose id is "TV_A.2".
                string keyMapXPath = String.Format("RemoteDB/KeyMaps/KeyMap[@id=\"{0}.{1}\"]/Map", strMapID, strKeyMapID);
                XmlNodeList keyMapNodeList = doc.SelectNodes(keyMapXPath);

                if (keyMapNodeList == null)
                    return false;

                for (int i = 0; i < keyMapNodeList.Count; i++)
                {
                    XmlNode node = keyMapNodeList.Item(i);

                    string strIR_Key = XamlHelpers.GetXmlAttribute(node, "key");
                    if (strIR_Key.Length != 0)
                    {
                        UInt32 ucIRKey = (UInt32)XamlHelpers.ParseInt(strIR_Key);
                        // A key already bound by an earlier, more specific map, or by this
                        // instance before its default ran, is not overwritten.
                        if (!target.mapIRKeyToCmd.Contains(ucIRKey))
                        {
                            string strCmdId = XamlHelpers.GetXmlAttribute(node, "cmd");
                            if (strCmdId.Length != 0)
                            {
                                target.mapIRKeyToCmd[ucIRKey] = strCmdId;
                                target.mapCmdToIRKey[strCmdId] = ucIRKey;

                                SCmdInfo info = new SCmdInfo();
                                // The key/command pair is cached even when the command info fails
                                // to load, but only mappings with loaded info count towards the
                                // result.
                                Boolean bLoaded = LoadCommandInfo(strCmdId, ref info);
                                if (bLoaded)
                                {
                                    target.mapCmdToInfo[strCmdId] = info;
                                    count++;
                                }
                            }
                        }
                    }
                }

                if (count == 0)
                {
                    return false;
                }

                return true;

            }

            /// <summary>
            /// Loads from this instance first, so its mappings take precedence, then from pDefault
            /// into the same caches. Returns true only when this instance loaded something and the
            /// default, if present, did too.
            /// </summary>
            private bool LoadKeyMap(String deviceId)
            {
                Boolean bLoadedSelf = LoadKeyMap(deviceId, this);
                Boolean bLoadedDefault = true;

                if (pDefault != null)
                {
                    bLoadedDefault = pDefault.LoadKeyMap(deviceId, this);
                }

                if (bLoadedSelf)
                {
                    return bLoadedDefault;
                }
                return bLoadedSelf;
            }

            private int LoadKeyMap(XmlNodeList list)
            {
                int count = 0;

                for (int i = 0; i < list.Count; i++)
                {
                    XmlNode node = list.Item(i);

                    string name = node.Name;
                    if (name == "Map")
                    {
                        String strIR_Key = XamlHelpers.GetXmlAttribute(node, "key");

                        String strCmdId = XamlHelpers.GetXmlAttribute(node, "cmd");

                        if (!CurrentKeyMap.Contains(strCmdId))
                        {
                            CurrentKeyMap.Add(strCmdId, strIR_Key);
                        }

                        count++;
                    }
                }

                return count;
            }

            /// <summary>
            /// Each Get method checks this instance's caches first and then asks pDefault, which
            /// may in turn ask its own default.
            /// </summary>
            public Boolean GetIRKey(String pszCmdId, ref UInt32 ucIRKey)
            {
                if (mapCmdToIRKey.Contains(pszCmdId))
                {
                    ucIRKey = (UInt32)mapCmdToIRKey[pszCmdId];
                    return true;
                }
                if ((pDefault != null) && pDefault.GetIRKey(pszCmdId, ref ucIRKey))
                {
                    return true;
                }

                return false;
            }

            public Boolean GetCommand(UInt32 ucIRKey, ref String strCmdId)
            {
                if (mapIRKeyToCmd.Contains(ucIRKey))
                {
                    strCmdId = (string)mapIRKeyToCmd[ucIRKey];
                    return true;
                }
                if ((pDefault != null) && pDefault.GetCommand(ucIRKey, ref strCmdId))
                {
                    return true;
                }

                return false;
            }

            public Boolean GetCommandInfo(String pszCmdId, ref SCmdInfo tsInfo)
            {
                if (mapCmdToInfo.Contains(pszCmdId))
                {
                    tsInfo = (SCmdInfo)mapCmdToInfo[pszCmdId];
                    return true;
                }
                if ((pDefault != null) && pDefault.GetCommandInfo(pszCmdId, ref tsInfo))
                {
                    return true;
                }

                return false;
            }

            private Boolean LookupAttribute(string path, string keyAttr, string keyValue, string valueAttr, ref string value)
            {
                return LookupAttribute(path, keyAttr, keyValue, valueAttr, ref value, null);
            }

            private Boolean LookupAttribute(string path, string keyAttr, string keyValue, string valueAttr, ref string value, AVRemoteControl pDefault)
            {
                if (doc == null)
                {
                    return false;
                }

                // Searches the whole document for the first element whose key attribute equals the
                // value, e.g. descendant::RemoteDB/Links/Link[@k='TV']. A value holding an apostrophe
                // is quoted with double quotes instead.
                string quote = keyValue.IndexOf('\'') < 0 ? "'" : "\"";
                string xpath = String.Format("descendant::{0}[@{1}={3}{2}{3}]", path, keyAttr, keyValue, quote);

                XmlNode node = doc.SelectSingleNode(xpath);
                if (node == null)
                {
                    return false;
                }

                value = XamlHelpers.GetXmlAttribute(node, valueAttr);
                // A found element with an empty value is still a success when no default is given;
                // otherwise the same lookup runs once in the default's document, without
                // consulting the default's own default. An element missing from this document
                // returns false without asking the default at all.
                if (value.Length > 0 || pDefault == null)
                {
                    return true;
                }

                return pDefault.LookupAttribute(path, keyAttr, keyValue, valueAttr, ref value, null);
            }

            private Boolean LookupString(String pszId, ref String strValue)
            {
                return LookupAttribute("RemoteDB/Strings/String", "cmd", pszId, "value", ref strValue, pDefault);
            }

            /// <summary>
            /// Tries ids from most to least specific, skipping forms whose parts are empty: type
            /// TV, brand X and IR code 12 try "TV.X.12" (level 4), "TV.X" (level 3), "TV.*.12"
            /// (level 2) and "TV" (level 1). An empty type never matches.
            /// </summary>
            private EMatch Match(String pszAttribute, String pszDeviceType, String pszDeviceBrand, String pszIRCode, ref String strNode)
            {
                Boolean bMatched = false;

                if (pszDeviceType.Length == 0)
                {
                    return EMatch.matchNone;
                }

                String deviceId;

                if (pszDeviceBrand.Length > 0 && pszIRCode.Length > 0)
                {
                    deviceId = String.Format("{0}.{1}.{2}", pszDeviceType, pszDeviceBrand, pszIRCode);
                    bMatched = LookupAttribute("RemoteDB/Links/Link", "k", deviceId, pszAttribute, ref strNode);
                    if (bMatched)
                    {
                        return EMatch.matchLevel4;
                    }
                }

                if (pszDeviceBrand.Length > 0)
                {
                    deviceId = String.Format("{0}.{1}", pszDeviceType, pszDeviceBrand);
                    bMatched = LookupAttribute("RemoteDB/Links/Link", "k", deviceId, pszAttribute, ref strNode);
                    if (bMatched)
                    {
                        return EMatch.matchLevel3;
                    }
                }

                if (pszIRCode.Length > 0)
                {
                    deviceId = String.Format("{0}.*.{1}", pszDeviceType, pszIRCode);
                    bMatched = LookupAttribute("RemoteDB/Links/Link", "k", deviceId, pszAttribute, ref strNode);
                    if (bMatched)
                    {
                        return EMatch.matchLevel2;
                    }
                }

                deviceId = pszDeviceType;
                bMatched = LookupAttribute("RemoteDB/Links/Link", "k", deviceId, pszAttribute, ref strNode);
                if (bMatched)
                {
                    return EMatch.matchLevel1;
                }

                return EMatch.matchNone;
            }

            /// <summary>
            /// Clears the caches and device fields; doc, root, eMatch and pDefault keep their
            /// values.
            /// </summary>
            public void Reset()
            {
                Links.Clear(); KeyMaps.Clear(); Strings.Clear(); Shortcuts.Clear();

                CurrentKeyMap.Clear();

                mapIRKeyToCmd.Clear(); mapCmdToIRKey.Clear(); mapCmdToInfo.Clear();

                strKeyMapID = string.Empty;
                strDeviceType = string.Empty;
                strDeviceBrand = string.Empty;
                strIRCode = string.Empty;

                strFile = string.Empty;
                strRemoteNodeId = string.Empty;

                strGUID = string.Empty;
                strName = string.Empty;
                strBands = string.Empty;
                bDefault = false;
            }

            /// <summary>
            /// Parses the file into the Links, KeyMaps, Strings and Shortcuts tables; each section
            /// is looked up as a direct child of the root element.
            /// </summary>
            private void ParseRemote(String xmlFileName)
            {
                doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(xmlFileName);


                root = doc.DocumentElement;
                LoadLinks(root.SelectSingleNode("Links"));
                LoadKeyMaps(root.SelectSingleNode("KeyMaps"));
                LoadStrings(root.SelectSingleNode("Strings"));
                LoadShortcuts(root.SelectSingleNode("Shortcuts"));
            }

            private int LoadLinks(XmlNode node)
            {
                XmlNodeList list = node.ChildNodes;
                for (int i = 0; i < list.Count; i++)
                {
                    node = list.Item(i);
                    string type = node.Name;

                    if (type == "Link")
                    {
                        RemoteLink link = new RemoteLink();

                        link.k = XamlHelpers.GetXmlAttribute(node, "k");
                        link.remote = XamlHelpers.GetXmlAttribute(node, "remote");
                        link.keymap = XamlHelpers.GetXmlAttribute(node, "keymap");

                        // A repeated k replaces the earlier link, so the last one in the file
                        // wins; LoadKeyMaps treats repeated KeyMap ids the same way.
                        if (Links.ContainsKey(link.k))
                        {
                            Links.Remove(link.k);
                        }

                        Links.Add(link.k, link);
                    }
                }

                return list.Count;
            }

            private int LoadKeyMaps(XmlNode parent)
            {
                XmlNodeList list = parent.ChildNodes;
                for (int i = 0; i < list.Count; i++)
                {
                    XmlNode node = list.Item(i);
                    string type = node.Name;

                    if (type == "KeyMap")
                    {
                        string id = XamlHelpers.GetXmlAttribute(node, "id");

                        if (KeyMaps.ContainsKey(id))
                        {
                            KeyMaps.Remove(id);
                        }

                        KeyMaps.Add(id, LoadKeyMap(node));
                    }
                }

                return list.Count;
            }

            private Hashtable LoadKeyMap(XmlNode parent)
            {
                Hashtable map = new Hashtable();
                XmlNodeList list = parent.ChildNodes;

                for (int i = 0; i < list.Count; i++)
                {
                    XmlNode node = list.Item(i);
                    string type = node.Name;

                    if (type == "Map")
                    {
                        string key = XamlHelpers.GetXmlAttribute(node, "key");

                        string cmd = XamlHelpers.GetXmlAttribute(node, "cmd");

                        // Hashtable.Add throws on a duplicate key, so a cmd repeated within one
                        // KeyMap stops the parse with an exception.
                        map.Add(cmd, key);
                    }
                }

                return map;
            }

            private int LoadStrings(XmlNode node)
            {
                XmlNodeList list = node.ChildNodes;
                for (int i = 0; i < list.Count; i++)
                {
                    node = list.Item(i);

                    string type = node.Name;
                    if (type == "String")
                    {
                        String strId = XamlHelpers.GetXmlAttribute(node, "cmd");
                        String strValue = XamlHelpers.GetXmlAttribute(node, "value");
                        // As in key maps, a command id that appears twice among the Strings throws
                        // from Hashtable.Add.
                        Strings.Add(strId, strValue);
                    }
                }

                return list.Count;
            }

            private int LoadShortcuts(XmlNode node)
            {
                XmlNodeList list = node.ChildNodes;
                for (int i = 0; i < list.Count; i++)
                {
                    node = list.Item(i);

                    string type = node.Name;
                    if (type == "Shortcut")
                    {
                        String cmd = XamlHelpers.GetXmlAttribute(node, "cmd");
                        String keys = XamlHelpers.GetXmlAttribute(node, "keys");
                        // A command id that appears twice among the Shortcuts throws from
                        // Hashtable.Add as well.
                        Shortcuts.Add(cmd, keys);
                    }
                }

                return list.Count;
            }

            /// <summary>
            /// Reports whether Initialize or LoadRemoteControl has created a document for this
            /// instance.
            /// </summary>
            internal Boolean IsInitialized()
            {
                if (doc != null)
                    return true;
                return false;
            }
        }
    }
}
