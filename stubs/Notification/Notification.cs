// STAND-IN: hpCasl.Notification is the pop-up service of a host (the vendor's notification
// framework), which is not part of this project and is not rebuilt. This plain stand-in keeps the
// member CaslToaster calls and only traces the request; no pop-up is shown.
using PelsaTor.Common;

namespace hpCasl
{
    public static class Notification
    {
        private static uint _lastId;

        /// <summary>
        /// A zero id gets the next free one, as the host hands out ids for new notifications.
        /// </summary>
        public static void PopUp(ref uint notificationId, string iconPath, string title, string text, object action, object context)
        {
            if (notificationId == 0)
                notificationId = ++_lastId;
            SMTraceUtility.Info(SMTraceUtility.Toaster, string.Format("[hpCasl stand-in] notification {0}: {1} - {2}", notificationId, title, text));
        }
    }
}
