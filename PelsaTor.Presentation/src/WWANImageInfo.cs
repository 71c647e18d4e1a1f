/*
 * Describes a firmware image by path, carrier, region, package, firmware ID, GPS flag and
 * technology. Identity rests on PackageCode alone: Equals, both equality operators and GetHashCode
 * compare or return only that value, so sets and dictionaries treat images with one package code
 * as the same.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    /// <summary>
    /// Firmware image information.
    /// </summary>
    [XmlRoot("wwanimageinfo")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [Serializable]
    public class WWANImageInfo : ParamClass
    {
        #region IEquatable<WWANImageInfo> Members

        /// <summary>
        /// For example, two images with PackageCode 12 but a different Path or Carrier compare as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            WWANImageInfo i = obj as WWANImageInfo;
            if ((object)i == null)
            {
                return false;
            }
            return (PackageCode == i.PackageCode);
        }

        public bool Equals(WWANImageInfo i)
        {
            if ((object)i == null)
            {
                return false;
            }

            return (PackageCode == i.PackageCode);
        }

        /// <summary>
        /// Returns PackageCode itself, which keeps hashing consistent with Equals, since equal
        /// package codes give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return PackageCode;
        }

        public static bool operator ==(WWANImageInfo a, WWANImageInfo b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object force a reference comparison, because writing a == null here
            // would call this operator again without end. Reaching this test means a and b differ,
            // so if exactly one of them is null they are unequal.
            if (((object)a == null) ^ ((object)b == null))
            {
                return false;
            }
            return (a.PackageCode == b.PackageCode);
        }

        public static bool operator !=(WWANImageInfo a, WWANImageInfo b)
        {
            return !(a == b);
        }
        #endregion

        #region Public Data Members
        [XmlElement("path")]
        public String Path;
        [XmlElement("carrier")]
        public String Carrier;
        [XmlElement("carriercode")]
        public int CarrierCode;
        [XmlElement("regioncode")]
        public int RegionCode;
        [XmlElement("packagecode")]
        public int PackageCode;
        [XmlElement("firmwareid")]
        public int FirmwareID;
        [XmlElement("gps")]
        public Boolean GPS;
        #endregion

        [XmlElement("technology")]
        public Technology Technology;
    }

}
