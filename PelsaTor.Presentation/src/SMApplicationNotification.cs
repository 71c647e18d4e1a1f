namespace PelsaTor.Presentation
{
    using System;

    /// <summary>
    /// Base of every payload carried in SMApplicationMessage.Notification.
    /// </summary>
    [Serializable]
    public class SMApplicationNotification
    {
    }
}
