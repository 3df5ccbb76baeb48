/*
 * Handler signature shared by PageSystemPanel's CheckBoxChecked and CheckBoxUnChecked routed
 * events.
 */
namespace ObreVel.Pages
{
    public delegate void SystemPanelCheckBoxEventHandler(object sender, elementActionEventArgs e);
}
