/*
 * Describes a wireless modem device as an extension of DeviceInfo, serialized under a
 * "wwandeviceinfo" element. It defines value equality over the base data plus the identity and
 * network strings declared here. The == and != operators handle null, and otherwise both defer to
 * Equals.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [SMGenerator(ClassMethods = ClassMethods.Format), Serializable, XmlRoot("wwandeviceinfo")]
    public class WwanDeviceInfo : DeviceInfo
    {
        [XmlElement("esn")]
        public string ESN;

        [XmlElement("imei")]
        public string IMEI;

        [XmlElement("mobileno")]
        public string MobileNo;

        [XmlElement("prl")]
        public string PRL;

        [XmlElement("fid")]
        public string FID;

        [XmlElement("smsc")]
        public string SMSC;

        [XmlElement("imsi")]
        public string IMSI;

        [XmlElement("iccid")]
        public string ICCID;

        [XmlElement("mdn")]
        public string MDN;

        [XmlElement("min")]
        public string MIN;

        [XmlElement("sid")]
        public int SID;

        [XmlElement("pid")]
        public string PID;

        [XmlElement("MCC")]
        public string MCC;

        [XmlElement("MNC")]
        public string MNC;

        [XmlElement("NDIS_NAME")]
        public string NDIS_Name;
		
        [XmlElement("MODEM_NAME")]
        public string MODEM_Name;
		
		[XmlElement("NAI")]
		public string NAI;
		
		[XmlElement("MEID")]
		public string MEID;

        [XmlElement("technology")]
        public TechnologyMask Technology;

        public static bool operator == (WwanDeviceInfo obj1, WwanDeviceInfo obj2)
        {
            bool result = false;
            // Casting to object makes these plain reference checks, so the overloaded operator
            // does not call itself. Two nulls are equal; exactly one null leaves result false.
            if (((object)obj1 == null) && ((object)obj2 == null))
                result = true;
            if (((object)obj1 != null) && ((object)obj2 != null))
            {
                // Same instance short-circuits to true without comparing fields.
                if (object.ReferenceEquals(obj1, obj2))
                {
                    result = true;
                }
                else
                {
                    result = obj1.Equals(obj2);
                }
            }
            return result;
            
        }
		
        public static bool operator != (WwanDeviceInfo obj1, WwanDeviceInfo obj2)
        {
            return !(obj1 == obj2);
        }

        public override bool Equals(object obj)
        {
            // False for null or for any object that is not a WwanDeviceInfo.
            if (obj == null) return false;

            WwanDeviceInfo inp = obj as WwanDeviceInfo;
            if (inp == null)
                return false;

            bool result = true;
            // The base comparison runs first, then each field is checked. String != compares text
            // by value, and any single mismatch makes the result false. Technology is not part of
            // this check, so two objects that differ only in Technology compare equal.
            if (
                !base.Equals(obj) ||
                this.ESN != inp.ESN ||
                this.IMEI != inp.IMEI ||
                this.MobileNo != inp.MobileNo ||
                this.PRL != inp.PRL ||
                this.FID != inp.FID ||
                this.SMSC != inp.SMSC ||
                this.IMSI != inp.IMSI ||
                this.ICCID != inp.ICCID ||
                this.MDN != inp.MDN ||
                this.MIN != inp.MIN ||
                this.SID != inp.SID ||
                this.PID != inp.PID ||
                this.MCC != inp.MCC ||
                this.MNC != inp.MNC ||
                this.NDIS_Name != inp.NDIS_Name ||
                this.MODEM_Name != inp.MODEM_Name ||
                this.NAI != inp.NAI ||
                this.MEID != inp.MEID
                )
                result = false;
            return result;
        }

        public override int GetHashCode()
        {
            // Returns only the base hash and mixes in none of the fields declared in this class.
            return base.GetHashCode();
        }
    }
}
