using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IXVEVO.Controls;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Opens the "##" dialogs and carries their requests to the service through the business layer
    /// (PPCCommunicator and the WWAN device controller).
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Separators of the list texts the service sends: rows by ';', cells by '|', and in a
        /// single row a name from its value by '='.
        /// </summary>
        public const char RowSeparator = ';';
        public const char CellSeparator = '|';
        public const char ValueSeparator = '=';

        /// <summary>
        /// Seconds the reset and file-load operations wait for the service.
        /// </summary>
        public static int HardwareOperationTimeout = 30;

        /// <summary>
        /// Opens the dialog of a "##" command as the main window does. ##DATA, ##PRL, ##ERI and
        /// ##RTN first ask for the master lock code. Returns the modeless form it opened (DEBUG,
        /// DATA, LIST), or null when the dialog was modal, was cancelled or the command is unknown.
        /// </summary>
        public static HPForm DoQualcommDiagnosticLaunch(string strCommand, bool bIsIdle, CarrierEnum ceCarrier)
        {
            SMTraceUtility.Info(SMTraceLevel.Info, "Launching " + strCommand + " (idle: " + bIsIdle + ", carrier: " + ceCarrier + ").");
            string strMSL;
            HPForm form = null;
            switch ((strCommand ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "##DEBUG":
                    form = new FormDBG();
                    break;
                case "##LIST":
                    form = new FormList(bIsIdle, ceCarrier);
                    break;
                case "##DATA":
                    if (CheckMSLRoutineDefault(out strMSL))
                        form = new FormDT(strMSL);
                    break;
                case "##PRL":
                case "##ERI":
                    if (CheckMSLRoutineDefault(out strMSL))
                    {
                        PoundPoundCommandType ti = strCommand.Trim().ToUpperInvariant() == "##PRL" ? PoundPoundCommandType.ENUM_PRL : PoundPoundCommandType.ENUM_ERI;
                        using (FormLoadFile load = new FormLoadFile(strMSL, ti))
                            load.ShowDialog();
                    }
                    return null;
                case "##RTN":
                    if (CheckMSLRoutineDefault(out strMSL) &&
                        HasConfirmedWithUser(null, SR.GetString("UCM_PPC_RTN_ResetWarningTitle"), SR.GetString("UCM_PPC_RTN_ResetWarningMsgBody")))
                    {
                        PoundPoundCommandRequestRESET reset = new PoundPoundCommandRequestRESET();
                        reset.unlockCode = strMSL;
                        reset.actionType = PoundPoundCommandActionType.SET;
                        reset.msgType = PoundPoundCommandType.PPC_RESET;
                        object output = null;
                        DoAsyncOperationForPPCommand(null, reset, PoundPoundCommandType.PPC_RESET, ref output);
                    }
                    return null;
                default:
                    SMTraceUtility.Info(SMTraceLevel.Warning, "No dialog for " + strCommand + ".");
                    return null;
            }
            if (form != null)
                form.Show();
            return form;
        }

        /// <summary>
        /// Sends the request in slot 0 with the given command type and puts the service's response
        /// in slot 1. Slot 1 keeps what it held when no response comes back. A slot 2, when given,
        /// marks a first load and changes nothing here.
        /// </summary>
        public static void InteractWithService(PoundPoundCommandType type, ref object[] parameters)
        {
            PoundPoundCommandRequest request = parameters == null || parameters.Length < 2 ? null : parameters[0] as PoundPoundCommandRequest;
            if (request == null)
            {
                SMTraceUtility.Info(SMTraceLevel.Error, "InteractWithService: no request in slot 0.");
                return;
            }
            request.msgType = type;
            WwanDeviceController dc = WwanDevice;
            SMApplicationMessage message;
            CommandStatus status = PPCCommunicator.SendToBackEndAndGetResponse(out message, request, RequestAction(request), ref dc);
            // The "##" response carries its own status (processStatus, errorCode), so it is handed
            // back whatever the result code of the message was.
            PoundPoundCommandResponse response = message == null ? null : message.Param as PoundPoundCommandResponse;
            if (response != null)
                parameters[1] = response;
            SMTraceUtility.Info(SMTraceLevel.Info, "InteractWithService " + type + ": " + status + (response == null ? ", no response." : ", " + response.processStatus + "."));
        }

        /// <summary>
        /// Runs a reset or a PRL/ERI file load as the business layer's SetHardware operation (a
        /// progress window follows it when FormCustomAsyncOperationProgress is subscribed) and
        /// returns the service's response in output.
        /// </summary>
        public static void DoAsyncOperationForPPCommand(HPForm owner, object info, PoundPoundCommandType type, ref object output)
        {
            PoundPoundCommandRequest request = info as PoundPoundCommandRequest;
            WwanDeviceController dc = WwanDevice;
            if (request == null || dc == null)
            {
                SMTraceUtility.Info(SMTraceLevel.Error, "DoAsyncOperationForPPCommand: no request or no WWAN device.");
                return;
            }
            bool isReset = type == PoundPoundCommandType.PPC_RESET;
            if (request.msgType == PoundPoundCommandType.UNKNOWN)
                request.msgType = type;
            FormCustomAsyncOperationProgress.SetNextOperation(
                isReset ? "UCM_PPC_RTN_RESET_BarTitle" : "UCM_PPC_LDF_UploadBarTitle",
                isReset ? "UCM_PPC_RTN_RESET_BarAdvisaryMessage" : "UCM_PPC_LDF_UploadBarAdvisaryMessage");
            dc.AsyncSetHardware(request, isReset ? PoundPoundCommandType.PP_RESET : PoundPoundCommandType.PP_LDF,
                isReset ? "UCM_PPC_RTN_RESET_BarTitle" : "UCM_PPC_LDF_UploadBarTitle", HardwareOperationTimeout, ref output, false, owner);
        }

        /// <summary>
        /// Asks for the master lock code and has the service check it. Returns true when the
        /// service accepted it; strMSL is the code given (empty after Cancel).
        /// </summary>
        public static bool CheckMSLRoutineDefault(out string strMSL)
        {
            using (FormMasterLockCode form = new FormMasterLockCode())
            {
                form.ShowDialog();
                strMSL = form.MSLSupplied;
                return form.BMSLValidated;
            }
        }

        public static bool HasConfirmedWithUser(IWin32Window owner, string strTitle, string strBody)
        {
            return MessageBox.Show(owner, strBody, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
        /// Splits "name=value;name=value" into {name, value} pairs; null for an empty text.
        /// </summary>
        public static List<string[]> SingleRowStringSplit(string strRow)
        {
            if (string.IsNullOrEmpty(strRow))
                return null;
            List<string[]> items = new List<string[]>();
            foreach (string item in strRow.Split(RowSeparator))
            {
                int at = item.IndexOf(ValueSeparator);
                if (at > 0)
                    items.Add(new string[] { item.Substring(0, at), item.Substring(at + 1) });
            }
            return items;
        }

        /// <summary>
        /// Fills the list view with one row per "cell|cell|..." row. A refresh (not initial) keeps
        /// the selected row.
        /// </summary>
        public static void SetupMultiRowListView(ref HPListView lv, string strRows, bool bIsInitial)
        {
            if (lv == null)
                return;
            int selected = !bIsInitial && lv.SelectedIndices.Count > 0 ? lv.SelectedIndices[0] : -1;
            lv.BeginUpdate();
            lv.Items.Clear();
            foreach (string row in (strRows ?? string.Empty).Split(new char[] { RowSeparator }, StringSplitOptions.RemoveEmptyEntries))
                lv.Items.Add(new ListViewItem(row.Split(CellSeparator)));
            if (selected >= 0 && selected < lv.Items.Count)
                lv.Items[selected].Selected = true;
            lv.EndUpdate();
        }

        /// <summary>
        /// Lists the "##" commands ("command|description" rows) the service offers.
        /// </summary>
        public static void PopulateListView(ref HPListView lv, string strCommands, PoundPoundCommandType type, bool bIsInitial)
        {
            SMTraceUtility.Info(SMTraceLevel.Info, "Listing " + type + ": " + strCommands);
            SetupMultiRowListView(ref lv, strCommands, bIsInitial);
        }

        /// <summary>
        /// Sets m_intEncodedSubType from the protocol subtype flags: each flag is the bit that its
        /// PoundPoundDATAProtocolSubType member stands for (1, 2, 4 ... 128).
        /// </summary>
        public static void EncodeSubType(ref PoundPoundCommandRequestDATAEVDORevA request)
        {
            int est = 0;
            bool[] flags = { request.mbSubtype2PhysicalLayer, request.mbEnhancedCCMAC, request.mbEnhancedACMAC, request.mbEnhancedFTCMC,
                request.mbSubtype1RTCMAC, request.mbSubtype3RTCMAC, request.mbEnhancedIdle, request.mbGenericMultimodeCapableDiscPort };
            for (int i = 0; i < flags.Length; i++)
                if (flags[i])
                    est |= 1 << ((int)PoundPoundDATAProtocolSubType.SUBTYPE2PHYSICAL_LAYER + i - 1);
            request.m_intEncodedSubType = est;
        }

        private static WwanDeviceController WwanDevice
        {
            get { return ApplicationManager.DeviceManager == null ? null : ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>(); }
        }

        // The request's own message type (ProfileAction names one per request class), else the
        // generic "##" action.
        private static ProfileAction RequestAction(PoundPoundCommandRequest request)
        {
            ProfileAction action;
            return Enum.TryParse(request.GetType().Name, out action) ? action : ProfileAction.PPC;
        }
    }
}
