/*
 * Holds one request/response pair for the EVDO Rev A data setting, plus changed and loaded flags,
 * and implements IPPDTDetail. The constructor and Clear both build fresh request and response
 * objects, copying the stored unlock code into the request. Save encodes the subtype into the
 * request, marks it as a save action and passes it to the service as the first slot of a two-slot
 * parameter array. Clone copies the flags and every request and response field into a new
 * instance, and IsEqual compares those same fields. The two field lists must therefore be kept in
 * step when fields are added.
 */
namespace PelsaTor.WwanDiagnostics
{
    using System;
    using Presentation;
    using PelsaTor.Common;

    public class PPEVDORevA : IPPDTDetail
    {
        /// <summary>
        /// Request object sent by Save; it is replaced wholesale by Clear and by the ReqEVDORevA
        /// setter.
        /// </summary>
        private PoundPoundCommandRequestDATAEVDORevA mReqEVDORevA = null;
        private PoundPoundCommandResponseDATAEVDORevA mRespEVDORevA = null;
        /// <summary>
        /// Neither flag is set inside this class except through its properties; Clone copies both
        /// flags and IsEqual compares them.
        /// </summary>
        private bool mbHasChanged = false;
        private bool mbHasLoaded = false;

        /// <summary>
        /// Kept so that Clear and Clone can rebuild a request carrying the same unlock code.
        /// </summary>
        private string m_strMSL;

        public PPEVDORevA(string strMSL)
        {
            PPEVDORevAHelper(strMSL);
        }

        /// <summary>
        /// Shared by the constructor and Clear. It replaces both objects with defaults, so every
        /// field set earlier is lost except the unlock code, which is reapplied; the two flags are
        /// not reset.
        /// </summary>
        private void PPEVDORevAHelper(string strMSL)
        {
            m_strMSL = strMSL;

            mReqEVDORevA = new PoundPoundCommandRequestDATAEVDORevA();
            mReqEVDORevA.unlockCode = m_strMSL;

            mRespEVDORevA = new PoundPoundCommandResponseDATAEVDORevA();
        }

        #region IPPDTDetail Members

        public void Save()
        {
            // EncodeSubType takes the request by ref and runs before the trace, so the logged
            // m_intEncodedSubType is the value that gets sent.
            Utility.EncodeSubType(ref mReqEVDORevA);
            SMTraceUtility.Trace(SMTraceLevel.Assert, "Before save, est: [" + mReqEVDORevA.m_intEncodedSubType + "]");

            // Only slot 0 is filled and the second slot stays null; the array goes by ref, so the
            // call may fill or replace it, though nothing here reads it afterwards.
            object[] parameters = new object[2];
            // Set on every save, overwriting whatever action type Clone or a caller left on the
            // request.
            mReqEVDORevA.actionType = PoundPoundCommandActionType.Save;
            parameters[0] = mReqEVDORevA;
            Utility.InteractWithService(PoundPoundCommandType.DATAEVDORevA, ref parameters);
        }

        public void Clear()
        {
            // The result is that the request and response are reset while mbHasChanged and
            // mbHasLoaded keep their values.
            string m = m_strMSL;
            PPEVDORevAHelper(m);
        }

        public PPEVDORevA Clone()
        {
            // Stays null if anything below throws; the exception is only traced, so callers
            // receive null rather than an error.
            PPEVDORevA ret = null;

            try
            {
                // The constructor builds fresh objects, and these are then replaced with
                // field-by-field copies, so the clone shares no request or response object with
                // the source.
                ret = new PPEVDORevA(m_strMSL);
                ret.mbHasChanged = mbHasChanged;
                ret.mbHasLoaded = mbHasLoaded;

                // If this instance's request or response was set to null through a setter, reading
                // its fields throws, and Clone returns null.
                ret.ReqEVDORevA = new PoundPoundCommandRequestDATAEVDORevA();
                ret.ReqEVDORevA.actionType = ReqEVDORevA.actionType;
                ret.ReqEVDORevA.bcodeValidated = ReqEVDORevA.bcodeValidated;
                ret.ReqEVDORevA.checkCode = ReqEVDORevA.checkCode;
                ret.ReqEVDORevA.m_intEncodedSubType = ReqEVDORevA.m_intEncodedSubType;
                ret.ReqEVDORevA.mbCustomConfigIsActive = ReqEVDORevA.mbCustomConfigIsActive;
                ret.ReqEVDORevA.mbEnhancedACMAC = ReqEVDORevA.mbEnhancedACMAC;
                ret.ReqEVDORevA.mbEnhancedCCMAC = ReqEVDORevA.mbEnhancedCCMAC;
                ret.ReqEVDORevA.mbEnhancedFTCMC = ReqEVDORevA.mbEnhancedFTCMC;
                ret.ReqEVDORevA.mbEnhancedIdle = ReqEVDORevA.mbEnhancedIdle;
                ret.ReqEVDORevA.mbEVODRevAEnabled = ReqEVDORevA.mbEVODRevAEnabled;
                ret.ReqEVDORevA.mbGenericBroadcastEnabled = ReqEVDORevA.mbGenericBroadcastEnabled;
                ret.ReqEVDORevA.mbGenericMultimodeCapableDiscPort = ReqEVDORevA.mbGenericMultimodeCapableDiscPort;
                ret.ReqEVDORevA.mbSNMultiflowPacketApplication = ReqEVDORevA.mbSNMultiflowPacketApplication;
                ret.ReqEVDORevA.mbSubtype1RTCMAC = ReqEVDORevA.mbSubtype1RTCMAC;
                ret.ReqEVDORevA.mbSubtype2PhysicalLayer = ReqEVDORevA.mbSubtype2PhysicalLayer;
                ret.ReqEVDORevA.mbSubtype2PhysicalLayer = ReqEVDORevA.mbSubtype2PhysicalLayer;
                ret.ReqEVDORevA.mbSubtype3RTCMAC = ReqEVDORevA.mbSubtype3RTCMAC;
                ret.ReqEVDORevA.msgType = ReqEVDORevA.msgType;
                ret.ReqEVDORevA.unlockCode = ReqEVDORevA.unlockCode;

                // The response copy also carries the error fields, the profile index and
                // processStatus, which the request does not have.
                ret.RespEVDORevA = new PoundPoundCommandResponseDATAEVDORevA();
                ret.RespEVDORevA.actionType = RespEVDORevA.actionType;
                ret.RespEVDORevA.errorCode = RespEVDORevA.errorCode;
                ret.RespEVDORevA.errorMessage = RespEVDORevA.errorMessage;
                ret.RespEVDORevA.m_intEncodedSubType = RespEVDORevA.m_intEncodedSubType;
                ret.RespEVDORevA.m_intProfileIndex = RespEVDORevA.m_intProfileIndex;
                ret.RespEVDORevA.mbCustomConfigIsActive = RespEVDORevA.mbCustomConfigIsActive;
                ret.RespEVDORevA.mbEnhancedACMAC = RespEVDORevA.mbEnhancedACMAC;
                ret.RespEVDORevA.mbEnhancedCCMAC = RespEVDORevA.mbEnhancedCCMAC;
                ret.RespEVDORevA.mbEnhancedFTCMC = RespEVDORevA.mbEnhancedFTCMC;
                ret.RespEVDORevA.mbEnhancedIdle = RespEVDORevA.mbEnhancedIdle;
                ret.RespEVDORevA.mbEVODRevAEnabled = RespEVDORevA.mbEVODRevAEnabled;
                ret.RespEVDORevA.mbGenericBroadcastEnabled = RespEVDORevA.mbGenericBroadcastEnabled;
                ret.RespEVDORevA.mbGenericMultimodeCapableDiscPort = RespEVDORevA.mbGenericMultimodeCapableDiscPort;
                ret.RespEVDORevA.mbSNMultiflowPacketApplication = RespEVDORevA.mbSNMultiflowPacketApplication;
                ret.RespEVDORevA.mbSubtype1RTCMAC = RespEVDORevA.mbSubtype1RTCMAC;
                ret.RespEVDORevA.mbSubtype2PhysicalLayer = RespEVDORevA.mbSubtype2PhysicalLayer;
                ret.RespEVDORevA.mbSubtype3RTCMAC = RespEVDORevA.mbSubtype3RTCMAC;
                ret.RespEVDORevA.msgType = RespEVDORevA.msgType;
                ret.RespEVDORevA.processStatus = RespEVDORevA.processStatus;
            }
            catch (System.Exception ex)
            {
                SMTraceUtility.Trace(SMTraceLevel.Error, ex);
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when both flags and every field that Clone copies match; the string
        /// fields are compared by value because string overloads !=.
        /// </summary>
        public bool IsEqual(IPPDTDetail newCopy)
        {
            try
            {
                // A different IPPDTDetail type throws InvalidCastException here, and a null
                // newCopy throws on the first field read; the catch below turns both into false.
                PPEVDORevA dataEVDORevA = (PPEVDORevA)newCopy;

                if (dataEVDORevA.mbHasChanged != mbHasChanged)
                    return false;

                if (dataEVDORevA.mbHasLoaded != mbHasLoaded)
                    return false;

                // These two checks only handle a null on one side. When both requests are null,
                // the field reads below throw and the catch returns false, so two instances with
                // null requests never compare equal.
                if (dataEVDORevA.ReqEVDORevA == null &&
                    ReqEVDORevA != null)
                {
                    return false;
                }
                if (dataEVDORevA.ReqEVDORevA != null &&
                    ReqEVDORevA == null)
                {
                    return false;
                }

                if (dataEVDORevA.ReqEVDORevA.actionType != ReqEVDORevA.actionType)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.bcodeValidated != ReqEVDORevA.bcodeValidated)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.checkCode != ReqEVDORevA.checkCode)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.m_intEncodedSubType != ReqEVDORevA.m_intEncodedSubType)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbCustomConfigIsActive != ReqEVDORevA.mbCustomConfigIsActive)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbEnhancedACMAC != ReqEVDORevA.mbEnhancedACMAC)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbEnhancedCCMAC != ReqEVDORevA.mbEnhancedCCMAC)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbEnhancedFTCMC != ReqEVDORevA.mbEnhancedFTCMC)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbEnhancedIdle != ReqEVDORevA.mbEnhancedIdle)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbEVODRevAEnabled != ReqEVDORevA.mbEVODRevAEnabled)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbGenericBroadcastEnabled != ReqEVDORevA.mbGenericBroadcastEnabled)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbGenericMultimodeCapableDiscPort != ReqEVDORevA.mbGenericMultimodeCapableDiscPort)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbSNMultiflowPacketApplication != ReqEVDORevA.mbSNMultiflowPacketApplication)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbSubtype1RTCMAC != ReqEVDORevA.mbSubtype1RTCMAC)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbSubtype2PhysicalLayer != ReqEVDORevA.mbSubtype2PhysicalLayer)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbSubtype2PhysicalLayer != ReqEVDORevA.mbSubtype2PhysicalLayer)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.mbSubtype3RTCMAC != ReqEVDORevA.mbSubtype3RTCMAC)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.msgType != ReqEVDORevA.msgType)
                    return false;

                if (dataEVDORevA.ReqEVDORevA.unlockCode != ReqEVDORevA.unlockCode)
                    return false;

                // Same one-sided null handling as for the request: when both responses are null,
                // the first field read throws and the result is false.
                if (dataEVDORevA.RespEVDORevA == null &&
                    RespEVDORevA != null)
                {
                    return false;
                }
                if (dataEVDORevA.RespEVDORevA != null &&
                    RespEVDORevA == null)
                {
                    return false;
                }

                // Uses the same field list as the response copy in Clone; a field added to one
                // method needs adding to the other.
                if (dataEVDORevA.RespEVDORevA.actionType != RespEVDORevA.actionType)
                    return false;

                if (dataEVDORevA.RespEVDORevA.errorCode != RespEVDORevA.errorCode)
                    return false;

                if (dataEVDORevA.RespEVDORevA.errorMessage != RespEVDORevA.errorMessage)
                    return false;

                if (dataEVDORevA.RespEVDORevA.m_intEncodedSubType != RespEVDORevA.m_intEncodedSubType)
                    return false;

                if (dataEVDORevA.RespEVDORevA.m_intProfileIndex != RespEVDORevA.m_intProfileIndex)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbCustomConfigIsActive != RespEVDORevA.mbCustomConfigIsActive)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbEnhancedACMAC != RespEVDORevA.mbEnhancedACMAC)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbEnhancedCCMAC != RespEVDORevA.mbEnhancedCCMAC)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbEnhancedFTCMC != RespEVDORevA.mbEnhancedFTCMC)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbEnhancedIdle != RespEVDORevA.mbEnhancedIdle)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbEVODRevAEnabled != RespEVDORevA.mbEVODRevAEnabled)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbGenericBroadcastEnabled != RespEVDORevA.mbGenericBroadcastEnabled)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbGenericMultimodeCapableDiscPort != RespEVDORevA.mbGenericMultimodeCapableDiscPort)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbSNMultiflowPacketApplication != RespEVDORevA.mbSNMultiflowPacketApplication)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbSubtype1RTCMAC != RespEVDORevA.mbSubtype1RTCMAC)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbSubtype2PhysicalLayer != RespEVDORevA.mbSubtype2PhysicalLayer)
                    return false;

                if (dataEVDORevA.RespEVDORevA.mbSubtype3RTCMAC != RespEVDORevA.mbSubtype3RTCMAC)
                    return false;

                if (dataEVDORevA.RespEVDORevA.msgType != RespEVDORevA.msgType)
                    return false;

                if (dataEVDORevA.RespEVDORevA.processStatus != RespEVDORevA.processStatus)
                    return false;
            }
            catch (System.Exception t)
            {
                // Exceptions are traced at Info level and reported as "not equal" rather than
                // rethrown.
                SMTraceUtility.Trace(SMTraceLevel.Info, t);
                return false;
            }

            return true;
        }
        #endregion

        #region properties
        /// <summary>
        /// Direct field access with no validation; Clone and IsEqual read these flags.
        /// </summary>
        public bool BHasLoaded
        {
            get { return mbHasLoaded; }
            set { mbHasLoaded = value; }
        }

        public bool BHasChanged
        {
            get { return mbHasChanged; }
            set { mbHasChanged = value; }
        }

        /// <summary>
        /// Returns the live request, not a copy, so a caller editing it changes what Save sends;
        /// assigning null makes Clone return null and IsEqual return false.
        /// </summary>
        public PelsaTor.Presentation.PoundPoundCommandRequestDATAEVDORevA ReqEVDORevA
        {
            get { return mReqEVDORevA; }
            set { mReqEVDORevA = value; }
        }

        public PelsaTor.Presentation.PoundPoundCommandResponseDATAEVDORevA RespEVDORevA
        {
            get { return mRespEVDORevA; }
            set { mRespEVDORevA = value; }
        }

        #endregion
    }
}
