/*
 * Holds one numbered profile exchange: an index, enabled and active flags, loaded and changed
 * flags (one of them for secret fields), and a request/response pair in which the request carries
 * the MSL as its unlock code. A private helper resets enabled and active and rebuilds both data
 * objects for the constructor and Clear. Save stamps the request as a set, traces its index and
 * active choice, then sends it to Utility.InteractWithService. Clone produces an independent copy
 * with new data objects.
 */
using System;

using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.WwanDiagnostics
{
    public class PPProfile : IPPDTDetail
    {
        /// <summary>
        /// Set by the constructor and by Index; it is separate from the request's
        /// m_intProfileIndex, which Save traces, and no code here links the two.
        /// </summary>
        private int m_intIndex = 0;
        /// <summary>
        /// mbEnabled and mbActive are reset to false by the helper, so Clear resets them too.
        /// </summary>
        private bool mbEnabled = false;
        private bool mbActive = false;
        private bool mbHasChanged = false;
        private bool mbHasLoaded = false;
        /// <summary>
        /// Exposed through BHasSecretFieldsLoaded; copied by Clone, untouched by Clear.
        /// </summary>
        private bool mbHasSecretFieldsLoaded = false;

        // Note that both 2 may get bad values if 
        // a) the profile was not loaded
        // b) there was an error
        private PoundPoundCommandRequestDATAProfile mReqProfile = null;
        /// <summary>
        /// Copied by Clone; nothing in this class fills it.
        /// </summary>
        private PoundPoundCommandResponseDATAProfile mRespProfile = null;
        /// <summary>
        /// Kept so Clear can rebuild the request with the same unlock code.
        /// </summary>
        private string m_strMSL = null;

        /// <summary>
        /// Resets enabled and active, stores the MSL and replaces both data objects; the index and
        /// the three loaded/changed flags are left as they are.
        /// </summary>
        private void PPProfileHelper(string strMSL)
        {
            mbEnabled = false;
            mbActive = false;
            m_strMSL = strMSL;
            // Supply the data for serialization
            mReqProfile = new PoundPoundCommandRequestDATAProfile();
            mReqProfile.unlockCode = m_strMSL;

            // Now setup for the response we get back
            mRespProfile = new PoundPoundCommandResponseDATAProfile();

        }

        /// <summary>
        /// The index is stored before the helper runs; the helper never touches it.
        /// </summary>
        public PPProfile(string strMSL, int intIdx){
            m_intIndex = intIdx;
            PPProfileHelper(strMSL);
        }

        /// <summary>
        /// Separate from BHasLoaded; nothing in this class sets either flag, callers do.
        /// </summary>
        public bool BHasSecretFieldsLoaded
        {
            get
            {
                return this.mbHasSecretFieldsLoaded;
            }
            set
            {
                this.mbHasSecretFieldsLoaded = value;
            }
        }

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
        /// Index
        /// </summary>
        public int Index
        {
            get
            {
                return this.m_intIndex;
            }
            set
            {
                this.m_intIndex = value;
            }
        }
        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.mbEnabled;
            }
            set
            {
                this.mbEnabled = value;
            }
        }
        /// <summary>
        /// Active
        /// </summary>
        public bool Active
        {
            get
            {
                return this.mbActive;
            }
            set
            {
                this.mbActive = value;
            }
        }
        /// <summary>
        /// Request handler
        /// </summary>
        public PoundPoundCommandRequestDATAProfile ReqProfile
        {
            get
            {
                return this.mReqProfile;
            }
            set
            {
                this.mReqProfile = value;
            }
        }
        /// <summary>
        /// Response handler
        /// </summary>
        public PoundPoundCommandResponseDATAProfile RespProfile
        {
            get
            {
                return this.mRespProfile;
            }
            set
            {
                this.mRespProfile = value;
            }
        }
        /// <summary>
        /// Rebuilds with the stored MSL; the index and the load/change flags survive.
        /// </summary>
        public void Clear()
        {
            string msl = this.m_strMSL;
            PPProfileHelper(msl);
        }

        /// <summary>
        /// Sends the request as a set under PN_InteractDATAProf and leaves actionType set to
        /// Action_Set on the object.
        /// </summary>
        public void Save()
        {
            object[] objs = new object[2];
            this.mReqProfile.actionType = PoundPoundCommandActionType.Action_Set;
            objs[0] = (Object)this.mReqProfile;

            // Example: with m_intProfileIndex 2 and mbToMakeProfileActive true, the trace reads
            // "Set profile 2 active."; the number comes from the request, not from Index.
            SMTraceUtility.Trace(
                SMTraceType.Configuration, "Set profile " + 
                this.mReqProfile.m_intProfileIndex.ToString() + " " + 
                (this.mReqProfile.mbToMakeProfileActive ? "active" : "inactive") + "."
                );

            PoundPoundCommandType type = PoundPoundCommandType.PN_InteractDATAProf;
            // Exceptions from this call are not caught here and reach the caller.
            Utility.InteractWithService(type, ref objs);
        }

        /// <summary>
        /// Copies the flags and index, then gives the copy new request and response objects filled
        /// field by field from this instance.
        /// </summary>
        public PPProfile Clone()
        {
            PPProfile obj = null;
            try
            {
                // The constructor already sets the index and MSL and builds data objects; the
                // lines below overwrite them.
                obj = new PPProfile(this.m_strMSL, this.m_intIndex);
                obj.m_intIndex = this.m_intIndex;
                obj.m_strMSL = this.m_strMSL;
                obj.mbActive = this.mbActive;
                obj.mbEnabled = this.mbEnabled;
                obj.mbHasChanged = this.mbHasChanged;
                obj.mbHasLoaded = this.mbHasLoaded;
                obj.mbHasSecretFieldsLoaded = this.mbHasSecretFieldsLoaded;
                obj.mReqProfile = new PoundPoundCommandRequestDATAProfile();
                obj.mReqProfile.actionType = this.mReqProfile.actionType;
                obj.mReqProfile.bcodeValidated = this.mReqProfile.bcodeValidated;
                obj.mReqProfile.checkCode = this.mReqProfile.checkCode;
                obj.mReqProfile.m_intProfileIndex = this.mReqProfile.m_intProfileIndex;
                obj.mReqProfile.m_strAAASharedSecret = this.mReqProfile.m_strAAASharedSecret;
                obj.mReqProfile.m_strAAASPI = this.mReqProfile.m_strAAASPI;
                obj.mReqProfile.m_strHASecret = this.mReqProfile.m_strHASecret;
                obj.mReqProfile.m_strHASPI = this.mReqProfile.m_strHASPI;
                obj.mReqProfile.m_strHomeAddress = this.mReqProfile.m_strHomeAddress;
                obj.mReqProfile.m_strPrimaryHAAddress = this.mReqProfile.m_strPrimaryHAAddress;
                obj.mReqProfile.m_strPrimaryHAAddress = this.mReqProfile.m_strPrimaryHAAddress;
                obj.mReqProfile.m_strSecondaryHAAddress = this.mReqProfile.m_strSecondaryHAAddress;
                obj.mReqProfile.m_strUserNAI = this.mReqProfile.m_strUserNAI;
                obj.mReqProfile.mbReverseTunnelling = this.mReqProfile.mbReverseTunnelling;
                obj.mReqProfile.mbToEnableProfile = this.mReqProfile.mbToEnableProfile;
                obj.mReqProfile.mbToMakeProfileActive = this.mReqProfile.mbToMakeProfileActive;
                obj.mReqProfile.msgType = this.mReqProfile.msgType;
                obj.mReqProfile.unlockCode = this.mReqProfile.unlockCode;
                obj.mRespProfile = new PoundPoundCommandResponseDATAProfile();
                obj.mRespProfile.actionType = this.mRespProfile.actionType;
                obj.mRespProfile.errorCode = this.mRespProfile.errorCode;
                obj.mRespProfile.errorMessage = this.mRespProfile.errorMessage;
                obj.mRespProfile.m_intProfileIndex = this.mRespProfile.m_intProfileIndex;
                obj.mRespProfile.m_strAAASharedSecret = this.mRespProfile.m_strAAASharedSecret;
                obj.mRespProfile.m_strAAASPI = this.mRespProfile.m_strAAASPI;
                obj.mRespProfile.m_strHASecret = this.mRespProfile.m_strHASecret;
                obj.mRespProfile.m_strHASPI = this.mRespProfile.m_strHASPI;
                obj.mRespProfile.m_strHomeAddress = this.mRespProfile.m_strHomeAddress;
                obj.mRespProfile.m_strPrimaryHAAddress = this.mRespProfile.m_strPrimaryHAAddress;
                obj.mRespProfile.m_strSecondaryHAAddress = this.mRespProfile.m_strSecondaryHAAddress;
                obj.mRespProfile.m_strUserNAI = this.mRespProfile.m_strUserNAI;
                obj.mRespProfile.mbHASecretEnabled = this.mRespProfile.mbHASecretEnabled;
                obj.mRespProfile.mbProfileEnabled = this.mRespProfile.mbProfileEnabled;
                obj.mRespProfile.mbReverseTunnelling = this.mRespProfile.mbReverseTunnelling;
                obj.mRespProfile.msgType = this.mRespProfile.msgType;
                obj.mRespProfile.processStatus = this.mRespProfile.processStatus;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(SMTraceType.Error, ex);
            }
            return obj;
        }

        /// <summary>
        /// Returns true for any argument, including null; no fields are compared.
        /// </summary>
        public bool IsEqual(IPPDTDetail newCopy)
        {
            return true;
        }

    }
}
