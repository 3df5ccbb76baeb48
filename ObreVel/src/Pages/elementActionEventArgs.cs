/*
 * Routed event arguments extended with a public element name field.
 */
using System.Windows;

namespace ObreVel.Pages
{
    public class elementActionEventArgs : RoutedEventArgs
    {
        public string elementName;
}
}
