/*
 * Looks up display strings by key, first in an XML resource file and then in a built-in table of
 * English texts. GetString reloads Resources\resourcesData.xml on every call, takes the inner text
 * of the first data element whose name attribute equals the key, and trims it. A missing file, a
 * missing element or any load error leaves the text empty, which sends the key on to
 * GetBackupString. Callers therefore always receive a non-null string, empty only when neither
 * source knows the key.
 */
using System;
using System.Xml;

using PelsaTor.Common;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// SR class ("String Resources")
    /// Contains all constant string used for localizing our executable. These strings are passed
    /// to the GetString method, and are used as keys to retrieve the real strings. This
    /// model allows the messages of our executable to be changed or localized
    /// </summary>
    public sealed class SR
    {
        /// <summary>
        /// Retrieves the string associated with the name. If it is not found, returns empty string
        /// </summary>
        /// <param name="name">Name of the string to retrieve</param>
        /// <returns>String or empty string if not found</returns>
        public static string GetString(string name)
        {
            string ret = String.Empty;

            try
            {
                // The relative path is resolved against the process's current directory, so the
                // file is found only when that directory contains a Resources folder holding it.
                string relativePath = "Resources\\resourcesData.xml";
                if (System.IO.File.Exists(relativePath))
                {
                    XmlDocument xdoc = new XmlDocument();
                    // With no resolver, the loader does not fetch external resources referenced by
                    // the document.
                    xdoc.XmlResolver = null;

                    xdoc.Load(relativePath);
                    XmlNode root = xdoc.DocumentElement;
                    // When no data element matches, SelectSingleNode returns null and reading
                    // InnerText throws; the catch logs it and the empty result then falls through
                    // to the backup table.
                    if (root != null)
                        ret = root.SelectSingleNode("descendant::data[@name='" + name + "']").InnerText;
                    else
                        ret = String.Empty;
                }
            }
            catch (Exception exp)
            {
                SMTraceUtility.Trace((int)Trace.Warning, exp);
                SMTraceUtility.Info((int)Trace.Warning, "Within GetString, name: [" + name + " not found.");
            }
            
            // Because of the trim, a file entry holding only whitespace also counts as missing.
            ret = ret.Trim();
            if (ret.Length <= 0)
            {
                SMTraceUtility.Info((int)Trace.Warning, "Within GetString, turn to the backup store.");
                // For example, if UCM_PPC_MSL_ErrMsgTitle is absent from the file, this returns
                // MSL Entry Error.
                ret = GetBackupString(name);
            }

            return ret;
        }

        /// <summary>
        /// The backup data for no resources data found.
        /// </summary>
        private static string GetBackupString(string strKey)
        {
            string ret = string.Empty;

            // Keys must match exactly, including case; an unknown key is logged and yields an
            // empty string.
            switch (strKey)
            {
                case "UCM_PPC_DTDetail_AAASharedSecretErrMsg":
                    ret = "AAA Shared Secret must be provided or uncheck it.";
                    break;
                case "UCM_PPC_DTDetail_HASecretErrMsg":
                    ret = "HA Secret must be provided or uncheck it.";
                    break;
                case "UCM_PPC_LDF_FileNotFoundErrMsg":
                    ret = "Error: the file can not be found!";
                    break;
                case "UCM_PPC_LDF_InvalidMDNErrMsg":
                    ret = "MDN must be an integer!";
                    break;
                case "UCM_PPC_LDF_InvalidMINErrMsg":
                    ret = "MIN must be an integer!";
                    break;
                case "UCM_PPC_LDF_InvalidSIDErrMsg":
                    ret = "SID must be an integer!";
                    break;
                case "UCM_PPC_LDF_InvalidSPCErrMsg":
                    ret = "SPC must be an integer!";
                    break;
                case "UCM_PPC_LDF_MissingMDNErrMsg":
                    ret = "MDN must be provided!";
                    break;
                case "UCM_PPC_LDF_MissingMINErrMsg":
                    ret = "MIN must be provided!";
                    break;
                case "UCM_PPC_LDF_MissingSIDErrMsg":
                    ret = "SID must be provided!";
                    break;
                case "UCM_PPC_LDF_MissingSPCErrMsg":
                    ret = "SPC must be provided!";
                    break;
                case "UCM_PPC_LDF_UploadBarAdvisaryMessage":
                    ret = "Please do not interrupt and wait...";
                    break;
                case "UCM_PPC_LDF_UploadBarTitle":
                    ret = "Upload PRL File";
                    break;
                case "UCM_PPC_LDF_UploadWarningMsgBody":
                    ret = "Are you sure to update the existing PRL file?";
                    break;
                case "UCM_PPC_LDF_UploadWarningTitle":
                    ret = "Upload PRL File Confirmation";
                    break;

                case "UCM_PPC_MSL_ErrMsgBody":
                    ret = "The MSL entered was incorrect. Retry or cancel your attempt to access this protected functionality.";
                    break;
                case "UCM_PPC_MSL_ErrMsgTitle":
                    ret = "MSL Entry Error";
                    break;
                
                case "UCM_PPC_RTN_ResetWarningMsgBody":
                    ret = "Any custom settings you have changed will be lost, including account activation status.  Do you want to reset the device to factory default settings?";
                    break;
                case "UCM_PPC_RTN_ResetWarningTitle":
                    ret = "Reset to Factory Default Confirmation";
                    break;
                case "UCM_PPC_RTN_RESET_BarAdvisaryMessage":
                    ret = "Please do not interrupt and wait...";
                    break;
                case "UCM_PPC_RTN_RESET_BarTitle":
                    ret = "Reset to Factory Default ...";
                    break;
                
                // The three dialog caption keys that ErrorManager builds from a severity all fall
                // back to the same text.
                case "Global_Dialog_InfoCaption":
                    ret = "Reset to Default Result";
                    break;
                case "Global_Dialog_WarningCaption":
                    ret = "Reset to Default Result";
                    break;
                case "Global_Dialog_ErrorCaption":
                    ret = "Reset to Default Result";
                    break;
                case "Reset to Factory Default ...":
                    ret = "The Result of Reset-To-Factory-Default is";    
                    break;
                // These keys are what Global.ToString produces for the three async-operation error
                // ids.
                case "Global_Errors_AsyncOperationSuccess":
                    ret = "Operation succeeded!";
                    break;
                case "Global_Errors_AsyncOperationFailure":
                    ret = "Operation failed!";
                    break;
                case "Global_Errors_AsyncOperationTimeout":
                    ret = "Operation timed out!";
                    break;
                default:
                    SMTraceUtility.Info((int)Trace.Warning, "Within default case, the key [" + strKey + " not found.");
                    break;
            }
            return ret;
        }
    } //end of Class SR
}
