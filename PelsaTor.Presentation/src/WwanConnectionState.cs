/*
 * WWAN connection states numbered implicitly 0 to 7 in declaration order, with no wire texts;
 * default(WwanConnectionState) is CONNECTION_STATE_UNKNOWN.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum WwanConnectionState
    {        
        CONNECTION_STATE_UNKNOWN,
        CONNECTION_STATE_IDLE,
        CONNECTION_STATE_CONNECTING,
        CONNECTION_STATE_AUTHENTICATING,
        CONNECTION_STATE_CONNECTED,        
        CONNECTION_STATE_DORMANT,
        CONNECTION_STATE_DISCONNECTING,
        CONNECTION_STATE_ERROR    
    } 
}
