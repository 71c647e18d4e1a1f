/*
 * Extends DeviceState with signal level, speed, SSID, BSSID, security settings, channel, client
 * MAC, radio streams and network type, serialized under wlandevicestate. The == and != operators
 * fall back to Equals, which demands a match on the base state and on every added field.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable]
    [XmlRoot("wlandevicestate")]
    public class WlanDeviceState : DeviceState
    {
        [XmlElement("signallevel")]
        public int SignalLevel;
        [XmlElement("mbps")]
        public decimal Mbps;
        [XmlElement("ssid")]
        public string SSID;
        [XmlElement("bssid")]
        public string BSSID;
        [XmlElement("encryption")]
        public EncryptionMethod Encryption;
        [XmlElement("authentication")]
        public AuthenticationMode Authentication;
        [XmlElement("channel")]
        public int Channel;
        [XmlElement("clientmac")]
        public string ClientMAC;
        [XmlElement("radiostreams")]
        public string RadioStreams;
        [XmlElement("networktype")]
        public NetworkType NetworkType;
        
      public static bool operator ==(WlanDeviceState firstState, WlanDeviceState secondState)
      {
        bool result = false;

        // Casting to object avoids re-entering this operator; two nulls are equal, and a null
        // against an instance leaves the result false.
        if ((object)firstState == null && (object)secondState == null) result = true;

        if ((object)firstState != null && (object)secondState != null)
        {
          if (Object.ReferenceEquals(firstState, secondState))
          {
            result = true;
          }
          else
          {
            result = firstState.Equals(secondState);
          }
        }

        return result;
      }

      public static bool operator !=(WlanDeviceState firstState, WlanDeviceState secondState)
      {
        return !(firstState == secondState);
      }

      public override bool Equals(object obj)
      {
        if (obj == null) return false;

        WlanDeviceState objState = obj as WlanDeviceState;
        if (objState == null) return false;

        bool result = true;

        // Strings compare ordinally and case-sensitively, so a BSSID of aa differs from AA, while
        // two null SSIDs count as equal; enum fields compare by their underlying values.
        if (!base.Equals(obj) ||
           SignalLevel != objState.SignalLevel ||
           Mbps != objState.Mbps ||
           SSID != objState.SSID ||
           BSSID != objState.BSSID ||
           Encryption != objState.Encryption ||
           Authentication != objState.Authentication ||
           Channel != objState.Channel ||
           ClientMAC != objState.ClientMAC ||
           RadioStreams != objState.RadioStreams ||
           NetworkType != objState.NetworkType) result = false;

        return result;
      }

      /// <summary>
      /// Hashing delegates to DeviceState, so none of the radio fields affect the hash code.
      /// </summary>
      public override int GetHashCode()
      {
        return base.GetHashCode();
      }
    }
}
