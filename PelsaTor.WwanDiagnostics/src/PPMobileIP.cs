/*
 * Holds one Mobile IP settings exchange: a request object that carries the MSL as its unlock code
 * plus the values to write, and a response object for a reply. A private helper builds both fresh;
 * the constructor and Clear use it, so Clear keeps only the MSL. Save marks the request as a set
 * action and hands it to Utility.InteractWithService under the MOBILEIP command type. Clone copies
 * the flags and each request and response field into new objects, so a copy can later be checked
 * against the live instance with IsEqual. The loaded and changed flags are plain properties that
 * callers set.
 */
using System;
using System.Windows.Forms;

using PelsaTor.WwanDiagnostics;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.Controls;

namespace PelsaTor.WwanDiagnostics
{
    public class PPMobileIP : IPPDTDetail
    {
        /// <summary>
        /// Exposed through BHasChanged; only that setter and Clone write it, and IsEqual compares
        /// it.
        /// </summary>
        private bool mbHasChanged = false;
        /// <summary>
        /// Same pattern as mbHasChanged, through BHasLoaded. Clear resets neither flag.
        /// </summary>
        private bool mbHasLoaded = false;
        /// <summary>
        /// Request sent by Save; the helper rebuilds it with the MSL as unlockCode, and Clone gives
        /// copies their own instance.
        /// </summary>
        private PoundPoundCommandRequestDATAMobileIP mReqMobileIP = null;
        /// <summary>
        /// Copied by Clone and compared by IsEqual; nothing in this class fills it, only the
        /// RespMobileIP setter or callers working through the getter.
        /// </summary>
        private PoundPoundCommandResponseDATAMobileIP mRespMobileIP = null;
        /// <summary>
        /// Kept so Clear can rebuild the request with the same unlock code.
        /// </summary>
        private string m_strMSL = null;

        public PPMobileIP(string strMSL)
        {
            PPMobileIPHelper(strMSL);
        }
        /// <summary>
        /// Stores the MSL and replaces both data objects with fresh ones, dropping any values set
        /// on the old ones; here the new request gets only unlockCode.
        /// </summary>
        private void PPMobileIPHelper(string strMSL)
        {
            m_strMSL = strMSL;
            // Supply the data for serialization
            mReqMobileIP = new PoundPoundCommandRequestDATAMobileIP();

            mReqMobileIP.unlockCode = m_strMSL; 
            // Now setup for the response we get back
            mRespMobileIP = new PoundPoundCommandResponseDATAMobileIP();
        }
        /// <summary>
        /// Rebuilds request and response with the stored MSL; mbHasChanged and mbHasLoaded keep
        /// their values.
        /// </summary>
        public void Clear()
        {
            string msl = this.m_strMSL;
            PPMobileIPHelper(msl);
        }

        /// <summary>
        /// Sends the current request as a set; actionType stays Action_Set on the object
        /// afterwards, so a Clone taken before Save with a different action type no longer matches
        /// under IsEqual.
        /// </summary>
        public void Save()
        {
            // Only slot 0 is filled and slot 1 stays null; the array is passed by ref, so the call
            // may replace it.
            object[] objs = new object[2];
            this.mReqMobileIP.actionType = PoundPoundCommandActionType.Action_Set;
            objs[0] = (Object)this.mReqMobileIP;
            PoundPoundCommandType type = PoundPoundCommandType.POUND_POUND_DAT_MOBILEIP;
            // Any exception from this call is not caught here and reaches the caller of Save.
            Utility.InteractWithService(type, ref objs);
        }
        /// <summary>
        /// Builds an independent copy for later comparison with IsEqual: flags are copied, and new
        /// request and response objects receive each listed field, so reassigning fields on the
        /// copy's data objects leaves this instance as it was.
        /// </summary>
        public PPMobileIP Clone()
        {
            PPMobileIP obj = null;
            try
            {
                // The constructor already sets the MSL and builds data objects; the lines below
                // overwrite them with this instance's values.
                obj = new PPMobileIP(this.m_strMSL);
                obj.m_strMSL = this.m_strMSL;
                obj.mbHasChanged = this.mbHasChanged;
                obj.mbHasLoaded = this.mbHasLoaded;
                obj.mReqMobileIP = new PoundPoundCommandRequestDATAMobileIP();
                obj.mReqMobileIP.actionType = this.mReqMobileIP.actionType;
                obj.mReqMobileIP.bcodeValidated = this.mReqMobileIP.bcodeValidated;
                obj.mReqMobileIP.checkCode = this.mReqMobileIP.checkCode;
                obj.mReqMobileIP.m_intInitialRegistrationRetryInterval = this.mReqMobileIP.m_intInitialRegistrationRetryInterval;
                obj.mReqMobileIP.m_intMobileIPBehavior = this.mReqMobileIP.m_intMobileIPBehavior;
                obj.mReqMobileIP.m_intPreLifetimeExpiryReregistration = this.mReqMobileIP.m_intPreLifetimeExpiryReregistration;
                obj.mReqMobileIP.m_intRegistrationRetries = this.mReqMobileIP.m_intRegistrationRetries;
                obj.mReqMobileIP.m_strServiceConnectMode = this.mReqMobileIP.m_strServiceConnectMode;
                obj.mReqMobileIP.mbQCOptimizedDormantHandOff = this.mReqMobileIP.mbQCOptimizedDormantHandOff;
                obj.mReqMobileIP.mbRCF2002BisMNHAAuthenticationCalculation = this.mReqMobileIP.mbRCF2002BisMNHAAuthenticationCalculation;
                obj.mReqMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ = this.mReqMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ;
                obj.mReqMobileIP.msgType = this.mReqMobileIP.msgType;
                obj.mReqMobileIP.unlockCode = this.mReqMobileIP.unlockCode;
                obj.mRespMobileIP = new PoundPoundCommandResponseDATAMobileIP();
                obj.mRespMobileIP.actionType = this.mRespMobileIP.actionType;
                obj.mRespMobileIP.errorCode = this.mRespMobileIP.errorCode;
                obj.mRespMobileIP.errorMessage = this.mRespMobileIP.errorMessage;
                obj.mRespMobileIP.m_intInitialRegistrationRetryInterval = this.mRespMobileIP.m_intInitialRegistrationRetryInterval;
                obj.mRespMobileIP.m_intMobileIPBehavior = this.mRespMobileIP.m_intMobileIPBehavior;
                obj.mRespMobileIP.m_intPreLifetimeExpiryReregistration = this.mRespMobileIP.m_intPreLifetimeExpiryReregistration;
                obj.mRespMobileIP.m_intRegistrationRetries = this.mRespMobileIP.m_intRegistrationRetries;
                obj.mRespMobileIP.m_strServiceConnectMode = this.mRespMobileIP.m_strServiceConnectMode;
                obj.mRespMobileIP.mbQCOptimizedDormantHandOff = this.mRespMobileIP.mbQCOptimizedDormantHandOff;
                obj.mRespMobileIP.mbRCF2002BisMNHAAuthenticationCalculation = this.mRespMobileIP.mbRCF2002BisMNHAAuthenticationCalculation;
                obj.mRespMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ = this.mRespMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ;
                obj.mRespMobileIP.msgType = this.mRespMobileIP.msgType;
                obj.mRespMobileIP.processStatus = this.mRespMobileIP.processStatus;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(SMTraceType.Error, ex);
            }
            return obj;
        }
        /// <summary>
        /// Compares field by field and returns false at the first difference: first the MSL and the
        /// two flags, then each listed request field, then each listed response field.
        /// </summary>
        public bool IsEqual(IPPDTDetail newCopy)
        {
            try
            {
                // A null argument, or one that is not a PPMobileIP, throws here or on the next
                // field access, and the catch turns that into false.
                PPMobileIP newCopyMobileIP = (PPMobileIP)newCopy;
                if (newCopyMobileIP.m_strMSL != this.m_strMSL)
                {
                    return false;
                }
                if (!newCopyMobileIP.mbHasChanged.Equals(this.mbHasChanged))
                {
                    return false;
                }
                if (!newCopyMobileIP.mbHasLoaded.Equals(this.mbHasLoaded))
                {
                    return false;
                }
                // These two checks only reject a null on one side; if both requests are null, the
                // field reads below throw and the method returns false.
                if ((newCopyMobileIP.ReqMobileIP == null) && (this.ReqMobileIP != null))
                {
                    return false;
                }
                if ((newCopyMobileIP.ReqMobileIP != null) && (this.ReqMobileIP == null))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.actionType.Equals(this.mReqMobileIP.actionType))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.bcodeValidated.Equals(this.mReqMobileIP.bcodeValidated))
                {
                    return false;
                }
                if (newCopyMobileIP.mReqMobileIP.checkCode != this.mReqMobileIP.checkCode)
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.m_intInitialRegistrationRetryInterval.Equals(this.mReqMobileIP.m_intInitialRegistrationRetryInterval))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.m_intMobileIPBehavior.Equals(this.mReqMobileIP.m_intMobileIPBehavior))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.m_intPreLifetimeExpiryReregistration.Equals(this.mReqMobileIP.m_intPreLifetimeExpiryReregistration))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.m_intRegistrationRetries.Equals(this.mReqMobileIP.m_intRegistrationRetries))
                {
                    return false;
                }
                if (newCopyMobileIP.mReqMobileIP.m_strServiceConnectMode != this.mReqMobileIP.m_strServiceConnectMode)
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.mbQCOptimizedDormantHandOff.Equals(this.mReqMobileIP.mbQCOptimizedDormantHandOff))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.mbRCF2002BisMNHAAuthenticationCalculation.Equals(this.mReqMobileIP.mbRCF2002BisMNHAAuthenticationCalculation))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ.Equals(this.mReqMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ))
                {
                    return false;
                }
                if (!newCopyMobileIP.mReqMobileIP.msgType.Equals(this.mReqMobileIP.msgType))
                {
                    return false;
                }
                // unlockCode holds the MSL set by the helper, so it differs only if a caller
                // changed it or replaced the request.
                if (newCopyMobileIP.mReqMobileIP.unlockCode != this.mReqMobileIP.unlockCode)
                {
                    return false;
                }
                // Same one-sided null check for the response; the response part includes the error
                // code, message and process status, so objects that differ only in a service reply
                // compare unequal.
                if ((newCopyMobileIP.RespMobileIP == null) && (this.RespMobileIP != null))
                {
                    return false;
                }
                if ((newCopyMobileIP.RespMobileIP != null) && (this.RespMobileIP == null))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.actionType.Equals(this.mRespMobileIP.actionType))
                {
                    return false;
                }
                if (newCopyMobileIP.mRespMobileIP.errorCode != this.mRespMobileIP.errorCode)
                {
                    return false;
                }
                if (newCopyMobileIP.mRespMobileIP.errorMessage != this.mRespMobileIP.errorMessage)
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.m_intInitialRegistrationRetryInterval.Equals(this.mRespMobileIP.m_intInitialRegistrationRetryInterval))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.m_intMobileIPBehavior.Equals(this.mRespMobileIP.m_intMobileIPBehavior))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.m_intPreLifetimeExpiryReregistration.Equals(this.mRespMobileIP.m_intPreLifetimeExpiryReregistration))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.m_intRegistrationRetries.Equals(this.mRespMobileIP.m_intRegistrationRetries))
                {
                    return false;
                }
                if (newCopyMobileIP.mRespMobileIP.m_strServiceConnectMode != this.mRespMobileIP.m_strServiceConnectMode)
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.mbQCOptimizedDormantHandOff.Equals(this.mRespMobileIP.mbQCOptimizedDormantHandOff))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.mbRCF2002BisMNHAAuthenticationCalculation.Equals(this.mRespMobileIP.mbRCF2002BisMNHAAuthenticationCalculation))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ.Equals(this.mRespMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.msgType.Equals(this.mRespMobileIP.msgType))
                {
                    return false;
                }
                if (!newCopyMobileIP.mRespMobileIP.processStatus.Equals(this.mRespMobileIP.processStatus))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(SMTraceType.Configuration, ex);
                return false;
            }
        }
        /// <summary>
        /// Plain flag with no side effects; nothing in this class sets it true on its own.
        /// </summary>
        public bool BHasLoaded
        {
            get
            {
                return this.mbHasLoaded;
            }
            set
            {
                this.mbHasLoaded = value;
            }
        }
        /// <summary>
        /// Backs IPPDTDetail.BHasChanged; only a caller's set changes it.
        /// </summary>
        public bool BHasChanged
        {
            get
            {
                return this.mbHasChanged;
            }
            set
            {
                this.mbHasChanged = value;
            }
        }
        /// <summary>
        /// Setting null makes Save throw, since Save writes actionType without a null check; Clear
        /// replaces whatever was set.
        /// </summary>
        public PoundPoundCommandRequestDATAMobileIP ReqMobileIP
        {
            get
            {
                return this.mReqMobileIP;
            }
            set
            {
                this.mReqMobileIP = value;
            }
        }
        /// <summary>
        /// Lets callers store a reply; Clone and IsEqual then include its fields.
        /// </summary>
        public PoundPoundCommandResponseDATAMobileIP RespMobileIP
        {
            get
            {
                return this.mRespMobileIP;
            }
            set
            {
                this.mRespMobileIP = value;
            }
        }
    }
}
