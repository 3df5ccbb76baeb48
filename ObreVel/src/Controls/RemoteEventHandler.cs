/*
 * Declares the handler signature for events that carry RemoteEventArgs data.
 */
using System.Windows;

namespace ObreVel.Controls
{
    public delegate void RemoteEventHandler(object sender, RemoteEventArgs e);
}
