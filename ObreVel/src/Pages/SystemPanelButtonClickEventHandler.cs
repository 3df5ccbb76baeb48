/*
 * Handler signature for PageSystemPanel's ButtonClick routed event, receiving
 * elementActionEventArgs.
 */
namespace ObreVel.Pages
{
    public delegate void SystemPanelButtonClickEventHandler(object sender, elementActionEventArgs e);
}
