
namespace ObreVel.Pages
{
    /// <summary>
    /// Parameterless callback visible only inside this assembly, returning nothing.
    /// </summary>
    internal delegate void RemoteControlGenerate();
}
