/*
 * Raw states reported for a network device. They take the implicit values 0 to 26 in declaration
 * order, so STATE_UNKNOWN is the default. Inserting a member shifts every later value.
 */
namespace PelsaTor.Presentation
{
    public enum RawNetWorkDeviceState
    {
        STATE_UNKNOWN,
        STATE_NOTFOUND,
        STATE_INITIALIZING,
        STATE_DISABLED,
        STATE_LOCKED,
        STATE_PINLOCKED,
        STATE_RADIOOFF,
        STATE_UNACTIVATED,
        STATE_SEARCHING,
        STATE_IDLE,
        STATE_CONNECTING,
        STATE_CONNECTED,
        STATE_DORMANT,
        STATE_DISCONNECTING,
        STATE_LINKOFF,
        STATE_DISABLINGRADIO,
        STATE_ENABLINGRADIO,
        STATE_SIMNOTFOUND,
        STATE_SIMERROR,
        /// <summary>
        /// DeviceWLAN suppresses its searching or idle bubble when the previous raw state was this
        /// one.
        /// </summary>
        STATE_UNMANAGED,
        STATE_RELEASED,
        STATE_ACTIVATING,
        STATE_MONITORING,
        STATE_NOFIRMWARE,
        STATE_POWEROFF,
        STATE_POWERINGOFF,
        STATE_POWERINGON
    }
}
