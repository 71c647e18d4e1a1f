/*
 * Describes one mobile network by name, numeric ID and a forbidden flag, using the camel-case
 * element names networkName and networkID.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("wwannetworkinfo")]
    [SMGenerator(ClassMethods=ClassMethods.Format)]
    public class WwanNetworkInfo: ParamClass
    {
        [XmlElement("networkName")]
        public string NetworkName;
        [XmlElement("networkID")]
        public int NetworkID;
        [XmlElement("forbidden")]
        public bool Forbidden;
    }
}
