/*
 * Adds flag-selected configuration loading and saving, each returning a Request, to asynchronous
 * events.
 */
namespace SBILBridge {
    public interface IConfigurable<TConfigFlags> : IAsyncEnabled {
        Request LoadConfig(TConfigFlags flags);
        Request SaveConfig(TConfigFlags flags);
    }
}
