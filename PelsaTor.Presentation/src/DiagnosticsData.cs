/*
 * Describes diagnostics as a type value plus per-area values for connection, LAN, WLAN, WWAN and
 * WAN, along with a result field. Contains checks whether one instance covers another.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;


namespace PelsaTor.Presentation
{
    [Serializable]
    [XmlRoot("diagnosticsdata")]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    public class DiagnosticsData : ParamClass
    {
        [XmlElement("diagnosticstype")] public DiagnosticsType DiagnosticType;
        [XmlElement("connection")] public ConnectionDiagnostic Connection;
        [XmlElement("lan")] public LANDiagnostic LAN;
        [XmlElement("wlan")] public WLANDiagnostic WLAN;
        [XmlElement("wwan")] public WWANDiagnostic WWAN;
        [XmlElement("wan")] public WANDiagnostic WAN;
        [XmlElement("dresult")] public DiagnosticsResult DiagnosticsResult;

        /// <summary>
        ///     Check if current this contains inner object.
        /// </summary>
        /// <param name="data">inner object <see cref="DiagnosticsData" />.</param>
        /// <returns> true if contain</returns>
        public bool Contains(DiagnosticsData data)
        {

            // Bit subset test on the type first. If this type is 0110 and data's is 0010, then
            // 0110 & 0010 = 0010 and the check passes; data 1000 gives 0, so the method returns
            // false. A null data throws.
            if ((DiagnosticType & data.DiagnosticType) != data.DiagnosticType)
                return false;

            // Every area must also be a subset of this one's bits; DiagnosticsResult is never
            // compared.
            if ((LAN & data.LAN) == data.LAN &&
                (WWAN & data.WWAN) == data.WWAN &&
                (WLAN & data.WLAN) == data.WLAN &&
                (Connection & data.Connection) == data.Connection &&
                (WAN & data.WAN) == data.WAN)
            {
                return true;
            }

            return false;
        }


    }
}
