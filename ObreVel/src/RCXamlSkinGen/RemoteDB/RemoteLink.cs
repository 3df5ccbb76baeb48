/*
 * Plain data holder with three public string fields and no logic.
 */
using System;


namespace RCXamlSkinGen.RemoteDB
{
    public class RemoteLink
    {
        public String k;
        public String remote;
        public String keymap;

        public RemoteLink()
        {
        }
    };
}
