/*
 * Extends DeviceState with a speed and a phone number and gives it value equality: Equals needs
 * the base comparison plus matching Kbps and PhoneNo, and == and != go through Equals once nulls
 * are handled.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("wandevicestate")]
    public class WanDeviceState : DeviceState
    {
		[XmlElement("kbps")]
		public decimal Kbps;
		[XmlElement("phonenum")]
		public string PhoneNo;

		#region Operator Overrides
		public static bool operator==(WanDeviceState firstState, WanDeviceState secondState)
        {
            bool flag = false;

            // Two nulls are equal; if exactly one side is null, neither branch runs and flag stays
            // false.
            if (ReferenceEquals(firstState, null) && ReferenceEquals(secondState, null))
                flag = true;

            if (!ReferenceEquals(firstState, null) && !ReferenceEquals(secondState, null))
            {
                // ReferenceEquals avoids calling this operator again recursively; the same
                // instance skips Equals.
                if (ReferenceEquals(firstState, secondState))
                    flag = true;
                else
                    flag = firstState.Equals(secondState);
            }

            return flag;
        }

		public static bool operator!=(WanDeviceState firstState, WanDeviceState secondState)
        {
            return !(firstState == secondState);
        }
		#endregion

		#region Overrides
		public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            WanDeviceState rs = obj as WanDeviceState;

            if (ReferenceEquals(rs, null))
                return false;

			bool flag = true;

			// Decimal equality ignores scale, so 1.0 and 1.00 match; string != compares text, and
			// two null phone numbers match.
			if 
				(
					!base.Equals(obj) ||
					Kbps != rs.Kbps ||
					PhoneNo != rs.PhoneNo
				) flag = false;

			return flag;
		}

		/// <summary>
		/// Only the base hash is used, so states that differ only in Kbps or PhoneNo share a hash
		/// code.
		/// </summary>
		public override int GetHashCode() {return base.GetHashCode ();}
		#endregion
    }
}
