/*
 * WWAN service types numbered implicitly 0 to 14, followed by aliases and three explicit extra
 * values.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum WwanProtocol
    {
        SERVICE_TYPE_NONE,
        SERVICE_TYPE_AMPS,
        SERVICE_TYPE_IS95A,
        SERVICE_TYPE_IS95B,
        SERVICE_TYPE_GSM,
        SERVICE_TYPE_GPRS,
        SERVICE_TYPE_1XRTT,
        SERVICE_TYPE_1XEVDO,
        SERVICE_TYPE_UMTS,
        SERVICE_TYPE_TDMA,
        SERVICE_TYPE_EDGE,       
        SERVICE_TYPE_HSDPA,
        SERVICE_TYPE_1XEVDO_REV_A,
        SERVICE_TYPE_UNKNOWN,
        SERVICE_TYPE_DIGITAL,
        /// <summary>
        /// These aliases reuse existing numbers; for example, Cdma1x is 6 and UmtsHspa is 11.
        /// </summary>
        NoProtocol = SERVICE_TYPE_NONE, Cdma1x = SERVICE_TYPE_1XRTT, CdmaEvDoRel0 = SERVICE_TYPE_1XEVDO,
        CdmaEvDoRelA = SERVICE_TYPE_1XEVDO_REV_A, UmtsGprs = SERVICE_TYPE_GPRS, UmtsEdge = SERVICE_TYPE_EDGE,
        UmtsWcdma = SERVICE_TYPE_UMTS, UmtsHspa = SERVICE_TYPE_HSDPA,
        /// <summary>
        /// These three continue the sequence at 15 to 17, after SERVICE_TYPE_DIGITAL at 14.
        /// </summary>
        NoService = 15, CdmaCsd = 16, CdmaHdr1x = 17
    }
}
