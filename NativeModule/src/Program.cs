/*
 * Declares a class whose notify-time field starts at zero, and a delegate matching
 * System.Management's event-arrived handler signature.
 */
using System.Management;

class MyCASLEventHandler
{
    int m_nextNotifyTime;

    public MyCASLEventHandler() { m_nextNotifyTime = 0; }
}

delegate void OnWirelessEvent(object sender, EventArrivedEventArgs e);
