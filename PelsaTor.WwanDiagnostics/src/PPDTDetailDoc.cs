/*
 * Holds one device-detail document made of four parts: settings, mobile IP and EV-DO Rev A
 * sections, plus a list of profiles, all built from the same MSL string. Callers fill and edit
 * these parts through the properties, and each part tracks its own change flag. Save reads those
 * flags and picks one path: it saves a single changed section on its own, saves only the profiles,
 * or saves every part in a fixed order with pauses and then sends a commit command to the service.
 * Clone and IsEqual let callers keep a snapshot and compare it with an edited copy. The two
 * active-profile indices are shared state: Save reads one of them, and Clear resets both.
 */
namespace PelsaTor.WwanDiagnostics
{
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using Presentation;
    using System.Collections.Generic;
    using System.Text;
    using PelsaTor.Common;
    /// <summary>
    /// Implements IPPDTDetail over the four parts; every public operation except IsEqual's type
    /// check catches exceptions and traces them instead of passing them on.
    /// </summary>
    public class PPDTDetailDoc : IPPDTDetail
    {
        private List<PPProfile> mlstProfiles;
        private PPSettings mSettings;
        private PPMobileIP mMobileIP;
        private PPEVDORevA mEVDORev;
        /// <summary>
        /// Passed to every section constructor here and to the new document in Clone, so a clone's
        /// sections are built from the same value.
        /// </summary>
        private string m_strMSL;
        /// <summary>
        /// A position in mlstProfiles, not a profile's Index value; -1 means no active profile, and
        /// SaveProfiles saves the profile at this position first.
        /// </summary>
        private int m_intPrevActiveProfileIndex;
        /// <summary>
        /// -1 until set. In this class it is only stored, copied by Clone and compared by IsEqual;
        /// Save never reads it.
        /// </summary>
        private int m_intCurrActiveProfileIndex;

        /// <summary>
        /// Creates fresh sections and an empty profile list; profiles are added later by callers
        /// through ListOfProfiles.
        /// </summary>
        public PPDTDetailDoc(string strMSL)
        {
            m_strMSL = strMSL;
            mlstProfiles = new List<PPProfile>();
            mSettings = new PPSettings(m_strMSL);
            mMobileIP = new PPMobileIP(m_strMSL);
            mEVDORev = new PPEVDORevA(m_strMSL);

            m_intPrevActiveProfileIndex = -1;
            m_intCurrActiveProfileIndex = -1;
        }

        /// <summary>
        /// Returns the field itself, so a caller that adds or removes entries changes this
        /// document's list directly.
        /// </summary>
        public List<PPProfile> ListOfProfiles
        {
            get
            {
                return mlstProfiles;
            }
        }

        public PPSettings Settings
        {
            get
            {
                return mSettings;
            }
        }

        public PPMobileIP MobileIP
        {
            get
            {
                return mMobileIP;
            }
        }

        public PPEVDORevA EVDORev
        {
            get
            {
                return mEVDORev;
            }
        }
       
        /// <summary>
        /// True as soon as any section or any profile reports a change. Sections are checked first;
        /// with an empty profile list the final else returns false, otherwise the loop returns true
        /// on the first changed profile and falls through to false if none changed.
        /// </summary>
        public bool BHasChanged
        {
            get
            {
                if (mSettings.BHasChanged)
                    return true;
                else if (mMobileIP.BHasChanged)
                    return true;
                else if (mEVDORev.BHasChanged)
                    return true;
                else if (mlstProfiles.Count > 0)
                {
                    foreach (PPProfile objPPProfile in mlstProfiles)
                    {
                        if (objPPProfile.BHasChanged)
                            return true;
                    }
                }
                else
                    return false;

                return false;
            }
        }

        /// <summary>
        /// Set by callers before Save when the active profile must be written first; a value
        /// outside 0..Count-1 means no profile gets that priority.
        /// </summary>
        public int PrevActiveProfileIndex
        {
            get
            {
                return m_intPrevActiveProfileIndex;
            }
            set
            {
                m_intPrevActiveProfileIndex = value;
            }
        }
        public int CurrActiveProfileIndex
        {
            get
            {
                return m_intCurrActiveProfileIndex;
            }
            set
            {
                m_intCurrActiveProfileIndex = value;
            }
        }

        /// <summary>
        /// Resets all parts and sets both indices back to -1. A throw from one Clear call is traced
        /// and skips the remaining steps, so the indices may keep their old values.
        /// </summary>
        public void Clear()
        {
            try
            {
                mSettings.Clear();
                mMobileIP.Clear();
                mEVDORev.Clear();
                mlstProfiles.Clear();
                m_intPrevActiveProfileIndex = -1;
                m_intCurrActiveProfileIndex = -1;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(UIDebugLevel.UIDebugError, ex);
            }
        }

        /// <summary>
        /// An empty profile list makes this false, because HasAnyProfileChanged returns false, so
        /// SaveAll only runs when at least one profile has changed.
        /// </summary>
        private bool HasAllChanged()
        {
            return mEVDORev.BHasChanged &&
                mSettings.BHasChanged &&
                mMobileIP.BHasChanged &&
                HasAnyProfileChanged();
        }

        /// <summary>
        /// Plain scan that stops at the first changed profile; an empty list yields false.
        /// </summary>
        private bool HasAnyProfileChanged()
        {
            foreach (PPProfile objPPProfile in mlstProfiles)
            {
                if (objPPProfile.BHasChanged)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the EV-DO section alone is marked changed and no profile is; the two
        /// methods below follow the same pattern for their own section.
        /// </summary>
        private bool HasEVDORevChangedOnly()
        {
            return mEVDORev.BHasChanged &&
                !mSettings.BHasChanged &&
                !mMobileIP.BHasChanged &&
                !HasAnyProfileChanged();
        }
        private bool HasSettingsChangedOnly()
        {
            return !mEVDORev.BHasChanged &&
                 mSettings.BHasChanged &&
                 !mMobileIP.BHasChanged &&
                 !HasAnyProfileChanged();
        }

        private bool HasMobileIPChangedOnly()
        {
            return !mEVDORev.BHasChanged &&
                  !mSettings.BHasChanged &&
                  mMobileIP.BHasChanged &&
                  !HasAnyProfileChanged();
        }

        /// <summary>
        /// Saves changed profiles in two passes: first the profile at m_intPrevActiveProfileIndex,
        /// then every other changed profile in list order. A standalone call pauses 2500 ms between
        /// writes; a call from SaveAll uses 200 ms and clears each request's standalone flag.
        /// Before each Save, the profile's Index and Enabled values are copied into its request.
        /// </summary>
        private void SaveProfiles(bool bStandAloneRequest)
        {
            if (mlstProfiles.Count > 0)
            {
                int intSleepValue = 2500;
                if (!bStandAloneRequest)
                {
                    intSleepValue = 200;
                }

                int intIndex = 0;
                PPProfile objTemp = null;
                bool bProfilesHaveChanged = false;
                bool bActiveProfileHasChanged = false;

                //First only do the active profile, if it has changed.  Because it 
                //needs the exta sleep time
                for (intIndex = 0; intIndex < mlstProfiles.Count; intIndex++)
                {
                    // The comparison uses the list position. If the index is -1 or past the end,
                    // no entry matches, nothing is saved in this pass and bActiveProfileHasChanged
                    // stays false.
                    if (intIndex == m_intPrevActiveProfileIndex)
                    {
                        objTemp = mlstProfiles[intIndex];
                        if (objTemp.BHasChanged)
                        {
                            objTemp.ReqProfile.m_intProfileIndex =
                                    objTemp.Index;

                            objTemp.ReqProfile.mbToEnableProfile = objTemp.Enabled;

                            if (!bStandAloneRequest)
                                objTemp.ReqProfile.m_bStandaloneRequest = false;
                            objTemp.Save();
                            bActiveProfileHasChanged = true;
                        }
                    }
                    else
                    {
                        // Only records that some other profile is pending; those profiles are
                        // written in the second pass.
                        if (mlstProfiles[intIndex].BHasChanged)
                            bProfilesHaveChanged = true;
                    }
                }

                // Pauses once between the active profile and the rest, only when both were
                // changed. Example: standalone, position 1 active, positions 0 and 1 changed: save
                // 1, sleep 2500 ms, then save 0 in the second pass.
                if ((bProfilesHaveChanged) && (bActiveProfileHasChanged))
                {                 
                        System.Threading.Thread.Sleep(intSleepValue);
                }


                for (intIndex = 0; intIndex < mlstProfiles.Count; intIndex++)
                {
                    if (intIndex != m_intPrevActiveProfileIndex)
                    {
                        objTemp = mlstProfiles[intIndex];
                        if (objTemp.BHasChanged)
                        {
                            objTemp.ReqProfile.m_intProfileIndex =
                                    objTemp.Index;

                            objTemp.ReqProfile.mbToEnableProfile = objTemp.Enabled;

                            if (!bStandAloneRequest)
                                objTemp.ReqProfile.m_bStandaloneRequest = false;
                            objTemp.Save();
                            // Sleeps after a save only when a later list entry is marked changed,
                            // so the last changed profile is not followed by a pause.
                            if ((intIndex < (mlstProfiles.Count -1)) &&
                                ( intIndex != m_intPrevActiveProfileIndex))
                            {
                                if (mlstProfiles[intIndex + 1].BHasChanged)
                                {

                                    System.Threading.Thread.Sleep(intSleepValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the parts in a fixed order (EV-DO, settings, mobile IP, profiles), marking each
        /// request as non-standalone and pausing 10 ms after each step, then asks the service to
        /// commit with a single SW_COMMIT command.
        /// </summary>
        private void SaveAll()
        {
            int intSleepValue = 10;

            mEVDORev.ReqEVDORevA.m_bStandaloneRequest = false;
            mEVDORev.Save();
            System.Threading.Thread.Sleep(intSleepValue);

            mSettings.ReqSettings.m_bStandaloneRequest = false;
            mSettings.Save();
            System.Threading.Thread.Sleep(intSleepValue);

            mMobileIP.ReqMobileIP.m_bStandaloneRequest = false;
            mMobileIP.Save();
            System.Threading.Thread.Sleep(intSleepValue);

            SaveProfiles(false);
            System.Threading.Thread.Sleep(intSleepValue);

            PoundPoundCommandRequestDATA objPPCommandRequestData = new
                PoundPoundCommandRequestDATA();
            objPPCommandRequestData.actionType =
                PoundPoundCommandActionType.PP_ACTIONTYPE_SET;
            // The commit request is also marked non-standalone, like the section requests above.
            objPPCommandRequestData.m_bStandaloneRequest = false;

            // Slot 0 carries the request and slot 2 is set to true; slot 1 is left null and read
            // after the call as the response, since the array is passed by ref.
            object[] objParam = new object[3];
            objParam[0] = objPPCommandRequestData;
            objParam[2] = true;
            Utility.InteractWithService(
                PoundPoundCommandType.PP_COMMANDTYPE_SW_COMMIT,
                ref objParam);

            // A null slot 1 after the call is treated as a failed commit. It is only logged, and
            // SaveAll returns normally either way, so Save's caller gets no failure signal.
            if (objParam[1] != null)
            {
                PoundPoundCommandResponseDATA objPPCommandResponseData 
                    = (PoundPoundCommandResponseDATA)objParam[1];
                if (objPPCommandResponseData != null)
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Trying to save all, and the return code is [" + objPPCommandResponseData.errorCode + "]");
            }
            else
                SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Trying to save all but failed.");
        }
        /// <summary>
        /// Tries the cases in a fixed order and runs only the first that matches: all parts
        /// changed, then each single section changed alone, then any profile changed. The
        /// single-section branches log the saved values through StringRepresentation. Exceptions
        /// are traced and swallowed.
        /// </summary>
        public void Save()
        {
            try
            {
                if (HasAllChanged())
                {
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Saving changes to DTDetail|All.");
                    SaveAll();
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Done saving changes to DTDetail|All.");
                }
                else if (HasEVDORevChangedOnly())
                {
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Saving changes to DTDetail|EVDORev.");
                    mEVDORev.Save();
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Done saving changes to DTDetail|EVDORev. Representation: [" + this.StringRepresentation(mEVDORev) + "]");
                }
                else if (HasSettingsChangedOnly())
                {
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Saving changes to DTDetail|Settings.");
                    mSettings.Save();
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Done saving changes to DTDetail|Settings. Representation: [" + this.StringRepresentation(mSettings) + "]");
                }
                else if (HasMobileIPChangedOnly())
                {
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Saving changes to DTDetail|MobileIP.");
                    mMobileIP.Save();
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Done saving changes to DTDetail|MobileIP. Representation: [" + this.StringRepresentation(mMobileIP) + "]");
                }
                else if (HasAnyProfileChanged())
                {
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Saving changes to DTDetail|Profile.");
                    // true selects the standalone path, so profiles are spaced 2500 ms apart and
                    // their requests keep their own standalone flag.
                    SaveProfiles(true);
                    SMTraceUtility.Info(UIDebugLevel.UIDebugInformation, "Done saving changes to DTDetail|Profile.");
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(UIDebugLevel.UIDebugError, ex);
            }
        }

        /// <summary>
        /// Builds a new document, replaces its freshly made sections with clones of this one's,
        /// clones each non-null profile and copies both indices. If an exception occurs, the copy
        /// is returned as far as it was filled in; if the constructor itself threw, the result is
        /// null.
        /// </summary>
        public PPDTDetailDoc Clone()
        {
            PPDTDetailDoc objPPDTDetailDoc = null;

            try
            {
                objPPDTDetailDoc = new PPDTDetailDoc(m_strMSL);

                if (mSettings != null)
                {
                    objPPDTDetailDoc.mSettings = mSettings.Clone();
                }
                if (mMobileIP != null)
                {
                    objPPDTDetailDoc.mMobileIP = mMobileIP.Clone();
                }
                if (mEVDORev != null)
                {
                    objPPDTDetailDoc.mEVDORev = mEVDORev.Clone();
                }
                if (mlstProfiles.Count > 0)
                {
                    foreach (PPProfile objTemp in mlstProfiles)
                    {
                        // Null entries are skipped, so the clone's list can be shorter than this
                        // one, and positions after a skipped entry shift down relative to the
                        // copied active indices.
                        if (objTemp != null)
                        {
                            objPPDTDetailDoc.mlstProfiles.Add(objTemp.Clone());
                        }
                    }
                }

                objPPDTDetailDoc.CurrActiveProfileIndex = this.CurrActiveProfileIndex;
                objPPDTDetailDoc.PrevActiveProfileIndex = this.PrevActiveProfileIndex;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(UIDebugLevel.UIDebugError, ex);
            }

            return objPPDTDetailDoc;
        }

        /// <summary>
        /// Builds an XML-like string of the request fields for logging. Each type check is
        /// independent, so exactly the matching block runs, and an object of any other type, or
        /// null, gives an empty string. An exception returns whatever text was appended before it.
        /// </summary>
        public string StringRepresentation(object obj)
        {
            StringBuilder sbRepresentation = new StringBuilder();
            try
            {
                if (obj is PPProfile)
                {
                    PPProfile objPPProfile = (PPProfile)obj;
                    sbRepresentation.Append("<Profile>");
                    sbRepresentation.Append("<index>" + objPPProfile.Index + "</index>");
                    sbRepresentation.Append("<enabled>" + objPPProfile.Enabled + "</enabled>");
                    sbRepresentation.Append("<m_strAAASPI>" + objPPProfile.ReqProfile.m_strAAASPI + "</m_strAAASPI>");
                    sbRepresentation.Append("<m_strHASPI>" + objPPProfile.ReqProfile.m_strHASPI + "</m_strHASPI>");
                    sbRepresentation.Append("<m_strHomeAddress>" + objPPProfile.ReqProfile.m_strHomeAddress + "</m_strHomeAddress>");
                    sbRepresentation.Append("<m_strPrimaryHAAddress>" + objPPProfile.ReqProfile.m_strPrimaryHAAddress + "</m_strPrimaryHAAddress>");
                    sbRepresentation.Append("<m_strSecondaryHAAddress>" + objPPProfile.ReqProfile.m_strSecondaryHAAddress + "</m_strSecondaryHAAddress>");
                    sbRepresentation.Append("<m_strUserNAI>" + objPPProfile.ReqProfile.m_strUserNAI + "</m_strUserNAI>");
                    sbRepresentation.Append("<mbReverseTunnelling>" + objPPProfile.ReqProfile.mbReverseTunnelling + "</mbReverseTunnelling>");
                    sbRepresentation.Append("<mbToEnableProfile>" + objPPProfile.ReqProfile.mbToEnableProfile + "</mbToEnableProfile>");
                    sbRepresentation.Append("<mbToMakeProfileActive>" + objPPProfile.ReqProfile.mbToMakeProfileActive + "</mbToMakeProfileActive>");
                    sbRepresentation.Append("</Profile>");
                }
                if (obj is PPMobileIP)
                {
                    PPMobileIP objPPMobileIP = (PPMobileIP)obj;
                    sbRepresentation.Append("<MobileIP>");
                    sbRepresentation.Append("<m_intInitialRegistrationRetryInterval>" + objPPMobileIP.ReqMobileIP.m_intInitialRegistrationRetryInterval + "</m_intInitialRegistrationRetryInterval>");
                    sbRepresentation.Append("<m_intMobileIPBehavior>" + objPPMobileIP.ReqMobileIP.m_intMobileIPBehavior + "</m_intMobileIPBehavior>");
                    sbRepresentation.Append("<m_intPreLifetimeExpiryReregistration>" + objPPMobileIP.ReqMobileIP.m_intPreLifetimeExpiryReregistration + "</m_intPreLifetimeExpiryReregistration>");
                    sbRepresentation.Append("<m_intRegistrationRetries>" + objPPMobileIP.ReqMobileIP.m_intRegistrationRetries + "</m_intRegistrationRetries>");
                    sbRepresentation.Append("<m_strServiceConnectMode>" + objPPMobileIP.ReqMobileIP.m_strServiceConnectMode + "</m_strServiceConnectMode>");
                    sbRepresentation.Append("<mbQCOptimizedDormantHandOff>" + objPPMobileIP.ReqMobileIP.mbQCOptimizedDormantHandOff + "</mbQCOptimizedDormantHandOff>");
                    sbRepresentation.Append("<mbRCF2002BisMNHAAuthenticationCalculation>" + objPPMobileIP.ReqMobileIP.mbRCF2002BisMNHAAuthenticationCalculation + "</mbRCF2002BisMNHAAuthenticationCalculation>");
                    sbRepresentation.Append("<mbReregisterOnlyIfTrafficSinceLastRRQ>" + objPPMobileIP.ReqMobileIP.mbReregisterOnlyIfTrafficSinceLastRRQ + "</mbReregisterOnlyIfTrafficSinceLastRRQ>");
                    sbRepresentation.Append("</MobileIP>");
                }
                if (obj is PPEVDORevA)
                {
                    PPEVDORevA objPPEVDORevA = (PPEVDORevA)obj;
                    sbRepresentation.Append("<EVDORevA>");
                    // The tag name is est, not the field name, so log readers must map it back to
                    // m_intEncodedSubType.
                    sbRepresentation.Append("<est>" + objPPEVDORevA.ReqEVDORevA.m_intEncodedSubType + "</est>");
                    sbRepresentation.Append("<mbCustomConfigIsActive>" + objPPEVDORevA.ReqEVDORevA.mbCustomConfigIsActive + "</mbCustomConfigIsActive>");
                    sbRepresentation.Append("<mbEnhancedACMAC>" + objPPEVDORevA.ReqEVDORevA.mbEnhancedACMAC + "</mbEnhancedACMAC>");
                    sbRepresentation.Append("<mbEnhancedCCMAC>" + objPPEVDORevA.ReqEVDORevA.mbEnhancedCCMAC + "</mbEnhancedCCMAC>");
                    sbRepresentation.Append("<mbEnhancedFTCMC>" + objPPEVDORevA.ReqEVDORevA.mbEnhancedFTCMC + "</mbEnhancedFTCMC>");
                    sbRepresentation.Append("<mbEnhancedIdle>" + objPPEVDORevA.ReqEVDORevA.mbEnhancedIdle + "</mbEnhancedIdle>");
                    sbRepresentation.Append("<mbEVODRevAEnabled>" + objPPEVDORevA.ReqEVDORevA.mbEVODRevAEnabled + "</mbEVODRevAEnabled>");
                    sbRepresentation.Append("<mbGenericBroadcastEnabled>" + objPPEVDORevA.ReqEVDORevA.mbGenericBroadcastEnabled + "</mbGenericBroadcastEnabled>");
                    sbRepresentation.Append("<mbGenericMultimodeCapableDiscPort>" + objPPEVDORevA.ReqEVDORevA.mbGenericMultimodeCapableDiscPort + "</mbGenericMultimodeCapableDiscPort>");
                    sbRepresentation.Append("<mbSNMultiflowPacketApplication>" + objPPEVDORevA.ReqEVDORevA.mbSNMultiflowPacketApplication + "</mbSNMultiflowPacketApplication>");
                    sbRepresentation.Append("<mbSubtype1RTCMAC>" + objPPEVDORevA.ReqEVDORevA.mbSubtype1RTCMAC + "</mbSubtype1RTCMAC>");
                    sbRepresentation.Append("<mbSubtype2PhysicalLayer>" + objPPEVDORevA.ReqEVDORevA.mbSubtype2PhysicalLayer + "</mbSubtype2PhysicalLayer>");
                    sbRepresentation.Append("<mbSubtype3RTCMAC>" + objPPEVDORevA.ReqEVDORevA.mbSubtype3RTCMAC + "</mbSubtype3RTCMAC>");
                    sbRepresentation.Append("</EVDORevA>");
                }
                // Only the access overload class field is written for settings.
                if (obj is PPSettings)
                {
                    PPSettings objPPSettings = (PPSettings)obj;
                    sbRepresentation.Append("<Settings>");
                    sbRepresentation.Append("<m_strAccessOverloadClass>" + objPPSettings.ReqSettings.m_strAccessOverloadClass + "</m_strAccessOverloadClass>");
                    sbRepresentation.Append("</Settings>");
                }
            }
            catch(Exception ex)
            {
                SMTraceUtility.Trace(UIDebugLevel.UIDebugInformation, ex);
            }

            return sbRepresentation.ToString();
        }

        /// <summary>
        /// Compares the sections through their own IsEqual methods, treating null on both sides as
        /// equal for a section. Profiles are compared only by count, not content. Both active
        /// indices must match. Any other IPPDTDetail type, or any exception, yields false.
        /// </summary>
        public bool IsEqual(IPPDTDetail newCopy)
        {
            try
            {
                PPDTDetailDoc copy = newCopy as PPDTDetailDoc;
                if (copy == null)
                {
                    return false;
                }
                
                // && binds tighter than ||, so this reads as: this side has settings and the other
                // lacks them or they differ, or this side lacks them and the other has them. The
                // next two checks follow the same pattern.
                if (mSettings != null && (copy.Settings == null || !(mSettings.IsEqual(copy.Settings))) ||
                    mSettings == null && copy.Settings != null)
                    return false;
                if (mMobileIP != null && (copy.MobileIP == null || !(mMobileIP.IsEqual(copy.MobileIP))) ||
                    mMobileIP == null && copy.MobileIP != null)
                    return false;
                if (mEVDORev != null && (copy.EVDORev == null || !(mEVDORev.IsEqual(copy.EVDORev))) ||
                    mEVDORev == null && copy.EVDORev != null)
                    return false;
                // Returns false when exactly one side has a list. The next check also returns
                // false when both lists are null, then compares counts.
                if (mlstProfiles != null && copy.mlstProfiles == null ||
                    mlstProfiles == null && copy.mlstProfiles != null)
                    return false;
                if (mlstProfiles == null || mlstProfiles.Count != copy.mlstProfiles.Count)
                    return false;

                if (CurrActiveProfileIndex != copy.CurrActiveProfileIndex)
                    return false;
                if (PrevActiveProfileIndex != copy.PrevActiveProfileIndex)
                    return false;
            }
            catch(Exception ex) 
            { 
                SMTraceUtility.Trace(UIDebugLevel.UIDebugInformation, ex);
                return false;
            }

            return true;
        }
    }
}
