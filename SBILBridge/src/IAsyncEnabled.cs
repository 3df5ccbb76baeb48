/*
 * Marks types that publish asynchronous SBIL events through an AsyncEvent member.
 */
namespace SBILBridge {
    public interface IAsyncEnabled {
        event AsyncEventHandler AsyncEvent;
    }
}
