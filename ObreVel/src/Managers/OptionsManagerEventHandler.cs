/*
 * Declares a handler signature whose second argument is a Storage instance, not EventArgs.
 */
using System.Windows;


namespace ObreVel.Managers
{
    public delegate void OptionsManagerEventHandler(object sender, Storage storage);
}
