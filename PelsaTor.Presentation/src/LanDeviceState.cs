/*
 * Extends DeviceState with a speed and two lease timestamps, serialized under landevicestate.
 * Equality is by value: the == and != operators route through Equals, which needs the base
 * comparison and all three added fields to match.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable(), 
    XmlRoot("landevicestate")]
    public class LanDeviceState : DeviceState
    {
        [XmlElement("mbps")]
        public decimal Mbps;
        [XmlElement("lobtained")]
        public DateTime LeaseObtained;
        [XmlElement("lexpires")]
        public DateTime LeaseExpires;

        public static bool operator ==(LanDeviceState firstState, LanDeviceState secondState)
        {
            bool result = false;

            // Casting to object keeps these null checks from calling this operator again; two
            // nulls are equal, and one null against an instance leaves the result false.
            if ((object)firstState == null && (object)secondState == null) result = true;

            if ((object)firstState != null && (object)secondState != null)
            {
                if (Object.ReferenceEquals(firstState, secondState))
                {
                    result = true;
                } else {
                    result = firstState.Equals(secondState);
                }
            }

            return result;
        }

        public static bool operator !=(LanDeviceState firstState, LanDeviceState secondState)
        {
            return !(firstState == secondState);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            LanDeviceState objState = obj as LanDeviceState;
            if (objState == null) return false;

            bool result = true;

            // Decimal compares by value, so 100 and 100.0 Mbps match; DateTime compares ticks only
            // and ignores Kind.
            if (!base.Equals(obj) ||
               Mbps != objState.Mbps ||
               LeaseObtained != objState.LeaseObtained ||
               LeaseExpires != objState.LeaseExpires) result = false;

           return result;
        }

        /// <summary>
        /// The hash comes from DeviceState alone, so Mbps and the lease times never change it.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
