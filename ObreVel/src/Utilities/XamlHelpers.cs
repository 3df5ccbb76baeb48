/*
 * Helpers for writing XAML through System.Xml. It holds namespace and element-name constants,
 * reads attributes without nulls, parses loosely formatted integers, writes Thickness attributes
 * in their shortest form, and writes a dependency property attribute only when the property's type
 * converter accepts the string.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using System.Windows.Controls;
using ObreVel.Screens;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;
using ObreVel.Controls;
using RCXamlSkinGen.RemoteDB;
using System.Windows.Controls.Primitives;

namespace ObreVel.Utilities
{
    static class XamlHelpers
    {
        /// <summary>
        /// XAML presentation and x: namespace URIs used when creating elements and attributes.
        /// </summary>
        public static string _xamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        public static string _xNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        public static string _SDKControlsNamespace = "clr-namespace:RCXamlSkinGen.Controls;assembly=RCXamlSkinGen";
	    public static string _ConvertersNamespace = "clr-namespace:RCXamlSkinGen.Converters;assembly=RCXamlSkinGen";

        public const string Xaml_ResourceDictionary = "ResourceDictionary";
        public const string _remoteButtonNamespace = "cc";
        public const string Xaml_Canvas = "Canvas";
        public const string Xaml_RemoteButton = "RemoteButton";
        public const string Xaml_Button = "Button";
        public const string Xaml_Style = "Style";
        public const string Xaml_Setter = "Setter";
        public const string Xaml_ControlTemplate = "ControlTemplate";
        public const string Xaml_Margin = "Margin";

        /// <summary>
        /// Returns an empty string, never null, when the node has no attribute collection or lacks
        /// the named attribute.
        /// </summary>
        public static string GetXmlAttribute(XmlNode node, String name)
        {
            if (node.Attributes == null)
                return String.Empty;

            XmlNode attr = node.Attributes.GetNamedItem(name);
            if (attr == null)
                return String.Empty;

            return attr.Value.ToString();
        }

        public static String GetString(Object obj)
        {
            if (obj == null)
                return String.Empty;

            return obj.ToString();
        }

        /// <summary>
        /// Removes everything except digits and '-' before converting. For example, "12px" gives
        /// 12, "-3.5" becomes "-35" and gives -35, and "abc" gives 0. Text such as "1-2", or more
        /// digits than an int holds, makes Convert.ToInt32 throw.
        /// </summary>
        public static int ParseInt(Object obj)
        {
            Regex reg = new Regex("[^-0-9]");
            String data = reg.Replace(GetString(obj), "");
            if(data!="")
            {
                return Convert.ToInt32(data);
            }
            return 0;
        }

        /// <summary>
        /// Arguments come as left, right, top, bottom, but the output uses XAML order: left, top,
        /// right, bottom. Any value starting with '0' or '-' becomes "0", so "0.5" and "-4" both
        /// give "0", and an empty string throws on index 0. Examples: 5,5,5,5 gives "5"; 5,5,2,2
        /// gives "5,2"; and left 1, right 2, top 3, bottom 4 gives "1,3,2,4".
        /// </summary>
        internal static void ComposeThicknessProperty(XmlElement xamlElement, string propertyName, string left, string right, string top, string bottom)
        {
            if (left[0] == '0' || left[0] == '-')
                left = "0";
            if (right[0] == '0' || right[0] == '-')
                right = "0";
            if (top[0] == '0' || top[0] == '-')
                top = "0";
            if (bottom[0] == '0' || bottom[0] == '-')
                bottom = "0";

            string value;
            if (left == right && top == bottom)
            {
                if (left == top)
                {
                    value = left;
                }
                else
                {
                    value = left + "," + top;
                }
            }
            else
            {
                value = left + "," + top + "," + right + "," + bottom;
            }

            xamlElement.SetAttribute(propertyName, value);
        }

        /// <summary>
        /// The converter is used only to validate the string. The original string is written, not
        /// the converted value. If conversion fails or yields null, no attribute is written, and
        /// the attribute name is the property's bare Name.
        /// </summary>
        internal static void SetPropertyValue(XmlElement xamlElement, DependencyProperty property, String stringValue)
        {
            TypeConverter cvt = TypeDescriptor.GetConverter(property.PropertyType);
            try
            {
                Object val = cvt.ConvertFromInvariantString(stringValue);

                if (val != null)
                {
                    xamlElement.SetAttribute(property.Name, stringValue);
                }
            }
            catch (Exception)
            { }
        }
    }
}
