/*
 * Sends rollback-failure and extension-result notifications, and offers a boolean test of the
 * notification server.
 */
namespace VALMEBEX.Update.Utilities
{
  public interface IActiveNotificationSender
  {
    void SendFailedRollbackNotification(string message);
    bool TestActiveNotificationsServer();
    void SendExtensionNotification(bool success, string extName);
  }
}
