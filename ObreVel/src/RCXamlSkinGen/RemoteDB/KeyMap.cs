/*
 * Holds a single non-generic Hashtable field, which stays null until something assigns it.
 */
using System.Collections;

namespace RCXamlSkinGen.RemoteDB
{
    public class KeyMap
    {
        public Hashtable Map;
    }
}
