/*
 * Marks types that publish notifications through a NotificationEvent member.
 */
namespace SBILBridge {
    public interface INotificationEnabled {
        event NotificationEventHandler NotificationEvent;
    }
}
