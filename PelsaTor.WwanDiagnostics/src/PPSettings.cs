using System;

using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Holds the device's data settings as a request to send, bound to the unlock code (the
    /// settings part of the ##DATA document, beside PPMobileIP and PPEVDORevA).
    /// </summary>
    public class PPSettings : IPPDTDetail
    {
        private bool mbHasChanged = false;
        private PoundPoundCommandRequestDATASettings mReqSettings = null;
        private string m_strMSL = null;

        public PPSettings(string strMSL)
        {
            m_strMSL = strMSL;
            mReqSettings = new PoundPoundCommandRequestDATASettings();
            mReqSettings.unlockCode = m_strMSL;
        }

        /// <summary>
        /// Keeps only the unlock code; the changed flag is kept.
        /// </summary>
        public void Clear()
        {
            mReqSettings = new PoundPoundCommandRequestDATASettings();
            mReqSettings.unlockCode = m_strMSL;
        }

        /// <summary>
        /// Always sends as a set action with the settings command type.
        /// </summary>
        public void Save()
        {
            object[] objs = new object[2];
            this.mReqSettings.actionType = PoundPoundCommandActionType.Action_Set;
            objs[0] = this.mReqSettings;
            Utility.InteractWithService(PoundPoundCommandType.PN_InteractDATASettings, ref objs);
        }

        public PPSettings Clone()
        {
            PPSettings obj = new PPSettings(this.m_strMSL);
            obj.mbHasChanged = this.mbHasChanged;
            obj.mReqSettings.actionType = this.mReqSettings.actionType;
            obj.mReqSettings.bcodeValidated = this.mReqSettings.bcodeValidated;
            obj.mReqSettings.checkCode = this.mReqSettings.checkCode;
            obj.mReqSettings.m_bStandaloneRequest = this.mReqSettings.m_bStandaloneRequest;
            obj.mReqSettings.msgType = this.mReqSettings.msgType;
            obj.mReqSettings.unlockCode = this.mReqSettings.unlockCode;
            return obj;
        }

        /// <summary>
        /// Compares the unlock code, the changed flag and the request fields; anything that is not
        /// a PPSettings is not equal.
        /// </summary>
        public bool IsEqual(IPPDTDetail newCopy)
        {
            PPSettings copy = newCopy as PPSettings;
            if (copy == null)
                return false;
            return copy.m_strMSL == m_strMSL && copy.mbHasChanged == mbHasChanged &&
                copy.mReqSettings.actionType == mReqSettings.actionType &&
                copy.mReqSettings.checkCode == mReqSettings.checkCode &&
                copy.mReqSettings.unlockCode == mReqSettings.unlockCode;
        }

        public bool BHasChanged
        {
            get { return this.mbHasChanged; }
            set { this.mbHasChanged = value; }
        }

        public PoundPoundCommandRequestDATASettings ReqSettings
        {
            get { return this.mReqSettings; }
            set { this.mReqSettings = value; }
        }
    }
}
