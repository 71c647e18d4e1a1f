/*
 * Numbers the Wi-Fi events that get reported, from adapter and access-point changes through login,
 * DHCP, association, authentication, scans and roaming. Values run from 0 to 64; up to 39 the wire
 * text equals the value, and after that every text is five higher than its value.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum SMWIFI_EVENTS
    {
        [XmlEnum("0")]
        WIFI_EVENT_ADAPTERLIST_REBUILT = 0,
        [XmlEnum("1")]
        WIFI_EVENT_PUBLISHER_CLOSING = 1,
        [XmlEnum("2")]
        WIFI_EVENT_AP_ADDED = 2,
        [XmlEnum("3")]
        WIFI_EVENT_AP_REMOVED = 3,
        [XmlEnum("4")]
        WIFI_EVENT_ENUMERATE = 4,
        [XmlEnum("5")]
        WIFI_EVENT_CONNECTION_CHANGED = 5,
        [XmlEnum("6")]
        WIFI_EVENT_DISCONNECT = 6,
        [XmlEnum("7")]
        WIFI_EVENT_ERROR = 7,
        
        [XmlEnum("8")]
        WIFI_EVENT_LOGIN_START = 8,
        [XmlEnum("9")]
        WIFI_EVENT_LOGIN_END = 9,
        [XmlEnum("10")]
        WIFI_EVENT_LOGIN_ERROR = 10,
        [XmlEnum("11")]
        WIFI_EVENT_LOGOUT_START = 11,
        [XmlEnum("12")]
        WIFI_EVENT_LOGOUT_END = 12,
        [XmlEnum("13")]
        WIFI_EVENT_LOGOUT_ERROR = 13,
        [XmlEnum("14")]
        WIFI_EVENT_CONNECTION_START = 14,
        [XmlEnum("15")]
        WIFI_EVENT_CONNECTION_END = 15,
        [XmlEnum("16")]
        WIFI_EVENT_DHCP_RELEASE_START = 16,
        [XmlEnum("17")]
        WIFI_EVENT_DHCP_RELEASE_END = 17,

        [XmlEnum("18")]
        WIFI_EVENT_DHCP_RENEW_START = 18,
        [XmlEnum("19")]
        WIFI_EVENT_DHCP_RENEW_END = 19,
        [XmlEnum("20")]
        WIFI_EVENT_DHCP_ERROR = 20,
        [XmlEnum("21")]
        WIFI_EVENT_DHCP_CHANGED = 21,
        [XmlEnum("22")]
        WIFI_EVENT_CONNECTION_INFO = 22,
        [XmlEnum("23")]
        WIFI_EVENT_ADAPTER_REMOVED = 23,
        [XmlEnum("24")]
        WIFI_EVENT_BSSID_CHANGE = 24,
        [XmlEnum("25")]
        WIFI_EVENT_ADAPTER_DISABLED = 25,

        [XmlEnum("26")]
        WIFI_EVENT_ADAPTER_ENABLED = 26,
        [XmlEnum("27")]
        WIFI_EVENT_ADAPTER_ERROR = 27,
        [XmlEnum("28")]
        WIFI_EVENT_NOT_CONNECTED = 28,
        [XmlEnum("29")]
        WIFI_EVENT_AP_ASSOCIATE_ATTEMPT_START = 29,
        [XmlEnum("30")]
        WIFI_EVENT_AP_ASSOCIATE_ATTEMPT_END = 30,
        [XmlEnum("31")]
        WIFI_EVENT_AP_ASSOCIATED = 31,

        [XmlEnum("32")]
        WIFI_EVENT_8021X_AUTHENTICATE_ATTEMPT_START = 32,
        [XmlEnum("33")]
        WIFI_EVENT_8021X_AUTHENTICATE_ATTEMPT_END = 33,
        [XmlEnum("34")]
        WIFI_EVENT_8021X_AUTHENTICATED = 34,
        [XmlEnum("35")]
        WIFI_EVENT_ADAPTER_STATECHANGE_ERROR = 35,
        [XmlEnum("36")]
        WIFI_EVENT_PROFILE_CHANGED = 36,
        [XmlEnum("37")]
        WIFI_EVENT_CONNECTED = 37,
        [XmlEnum("38")]
        WIFI_EVENT_ADAPTER_SET = 38,

        [XmlEnum("39")]
        WIFI_EVENT_USER_MESSAGE = 39,

        /// <summary>
        /// No member has the texts "40" to "44". PERIODIC_SCAN_STARTED is 40 but is written "45",
        /// so reading the text "45" yields value 40, while casting the integer 45 yields
        /// WIFIEVENT_DEBUG.
        /// </summary>
        [XmlEnum("45")]
        PERIODIC_SCAN_STARTED = 40,
        [XmlEnum("46")]
        PERIODIC_SCAN_STOPPED = 41,
        // Names the callers use: WIFIEVENT_CONNECTED is WIFI_EVENT_CONNECTED; the others are new
        // events, their wire texts going on from 46 as the values go on from 41.
        WIFIEVENT_CONNECTED = WIFI_EVENT_CONNECTED,
        /// <summary>
        /// Each event below takes the next value and a text five above it; for example,
        /// WIFIEVENT_CONNECTING is 42 with text "47", and WIFIEVENT_VPN_ROAM_TIME_DIRECTION is 64
        /// with text "69".
        /// </summary>
        [XmlEnum("47")] WIFIEVENT_CONNECTING = 42,
        [XmlEnum("48")] WIFIEVENT_CREDENTIALS_MIGRATED = 43,
        [XmlEnum("49")] WIFIEVENT_CREDENTIALS_REQUIRED = 44,
        [XmlEnum("50")] WIFIEVENT_DEBUG = 45,
        [XmlEnum("51")] WIFIEVENT_DISCONNECT_BAD_PASSWORD = 46,
        [XmlEnum("52")] WIFIEVENT_DISCONNECT_CONNECTION_LOST = 47,
        [XmlEnum("53")] WIFIEVENT_ENABLE_FAILED_HWNOTFOUND = 48,
        [XmlEnum("54")] WIFIEVENT_ENABLE_FAILED_HWRFENABLED = 49,
        [XmlEnum("55")] WIFIEVENT_INTERFACE_CONNECTED = 50,
        [XmlEnum("56")] WIFIEVENT_RADIO_REQUEST = 51,
        [XmlEnum("57")] WIFIEVENT_READY_TO_ASSOCIATE = 52,
        [XmlEnum("58")] WIFIEVENT_READY_TO_ROAM = 53,
        [XmlEnum("59")] WIFIEVENT_ROAMING_AP_LOST = 54,
        [XmlEnum("60")] WIFIEVENT_ROAMING_CONNECTED = 55,
        [XmlEnum("61")] WIFIEVENT_ROAMING_START = 56,
        [XmlEnum("62")] WIFIEVENT_ROAM_NETWORK_AUTH_FAILURE = 57,
        [XmlEnum("63")] WIFIEVENT_ROAM_NETWORK_AUTH_SUCCESS = 58,
        [XmlEnum("64")] WIFIEVENT_ROAM_QUERY_MAC_ADDRESS = 59,
        [XmlEnum("65")] WIFIEVENT_ROAM_VPN_NOT_SUPPORTED = 60,
        [XmlEnum("66")] WIFIEVENT_SIGNAL_LEVEL_CHANGE = 61,
        [XmlEnum("67")] WIFIEVENT_UNKNOWN_ERROR = 62,
        [XmlEnum("68")] WIFIEVENT_VPN_ROAM_QUALITY_PROBE_STATUS = 63,
        [XmlEnum("69")] WIFIEVENT_VPN_ROAM_TIME_DIRECTION = 64
    }
}
