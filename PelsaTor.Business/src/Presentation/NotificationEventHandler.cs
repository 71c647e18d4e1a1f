/*
 * Event delegate for notifications, carrying NotificationEventArgs.
 */
namespace PelsaTor.Presentation
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);
}
