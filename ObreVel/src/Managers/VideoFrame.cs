/*
 * Declares a parameterless void delegate type, visible only inside this assembly.
 */
namespace ObreVel.Managers
{
    internal delegate void VideoFrame();
}
