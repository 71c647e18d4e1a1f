/*
 * A debug window that polls a backend service for radio diagnostic values on a timer and shows
 * them in labels and a pilot list. The constructor prepares the request and response objects,
 * starts the timer from a config interval in seconds, and builds the static map from response
 * field names to labels. Form load and every timer tick call DoUpdate, which queries the service
 * first and then binds the response into the controls. The response object is shared between these
 * steps, so a failed query leaves the previous response to be shown again. The refresh spinner
 * restarts the timer, and closing the form stops and disposes it.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using PelsaTor.Common;
using PelsaTor.Presentation;
using IXVEVO.Controls;


namespace PelsaTor.WwanDiagnostics
{
	public partial class FormDBG : HPForm, IPPCommond
	{

		/// <summary>
		/// Color for a label whose value is unchanged; Bind2Data compares against it to decide
		/// whether a label is in the changed state.
		/// </summary>
		public static     Color gscDefaultColor = Color.Black;
		/// <summary>
		/// Color marking a label as new or changed since the previous refresh.
		/// </summary>
		public static     Color gscNewColor = Color.Red;
		/// <summary>
		/// Milliseconds; the constructor overwrites this default with the configured seconds times
		/// 1000.
		/// </summary>
		private           long mlTimerInterval = 30000; // mseconds, == 30 seconds
		/// <summary>
		/// Last raw value per response field name, kept across refreshes so Bind2Data can detect
		/// unchanged values; the comparison ignores case.
		/// </summary>
		private           Dictionary<string, string> mDictLastValues = new Dictionary<string, string>();

        public FormDBG()
        {
            InitializeComponent();

			// instantiate the req, resp, and type, used to communicate with the remote backend	
			mType = PoundPoundCommandType.POUNDPOUNDCOMMAND_TYPE_DEBUG;
			mReq  = new  PoundPoundCommandRequestDEBUG();
			mResp = new PoundPoundCommandResponseDEBUG();

            // instantiate the timer	
			mlTimerInterval = 1000 * Convert.ToInt32(ConfigurationManager.AppSettings["POUNDPOUNDDEBUG_REFRESH_INERTERVAL"]);
			// The interval set just above is the config value in seconds times 1000, so a setting
			// of "5" gives 5000 ms between ticks.
			mTimer          = new System.Timers.Timer();
			mTimer.Interval = (double)mlTimerInterval;	// frequency
			// SynchronizingObject marshals Elapsed onto the UI thread that owns this form.
			mTimer.SynchronizingObject = this;
			mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);	
			mTimer.Start();

			// Assigning Value raises ValueChanged, which restarts the timer with Value times 1000;
			// the timer already exists by then, so the handler does not return early.
			updRefreshInterval.Minimum = 3;
			updRefreshInterval.Value   = Convert.ToInt32(ConfigurationManager.AppSettings["POUNDPOUNDDEBUG_REFRESH_INERTERVAL"]);
			updRefreshInterval.Maximum = 300;

            // create the mapping between the data fields and the controls
            CreateMapping();
        }

        #region SystemTray

        /// <summary>
        /// The button also carries DialogResult Cancel and is the form's Accept and Cancel button,
        /// so Enter and Escape route here too.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// Every close path ends here, so the timer is stopped even when the form is closed by the
		/// window frame.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			ExitHouseKeeping();
			base.OnClosed (e);
		}
		#endregion

		#region  Event Handler
		/// <summary>
		/// Stop and Start around the interval change restart the countdown, so the next tick comes
		/// a full new interval after the change. Example: a spinner value of 10 gives a 10000 ms
		/// interval.
		/// </summary>
		private void hpNumericUpDown1_ValueChanged(object sender, EventArgs e)
		{
			if(mTimer == null) return;

			try
			{
				mTimer.Stop();
				mTimer.Interval = 1000 * (long)System.Convert.ToInt32(updRefreshInterval.Value);
				mTimer.Start();
			}
			catch (Exception ex)
			{
				// trace it
				SMTraceUtility.Trace(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, ex);	
			}
		}

		#endregion

		#region PP Debug
		/// <summary>
		/// The order matters: Bind2Data reads mResp, which QueryBackendService replaces, so binding
		/// before querying would show the previous response.
		/// </summary>
		private void DoUpdate(bool bIsInitial)
		{
			QueryBackendService(bIsInitial);
			Bind2Data(bIsInitial);
		}

		/// <summary>
		/// Passes true so the first query and list view setup are marked as initial; any exception
		/// is traced rather than stopping the form from loading.
		/// </summary>
		private void FormDBG_Load(object sender, EventArgs e)
		{
			try
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Entering FormDBG_Load.");
				DoUpdate(true);
			}
			catch(Exception ex)
			{
				SMTraceUtility.Trace(SVDTraceLevels.SV_DEBUG_LEVEL_ERR,ex);
			}
			finally
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Exiting FormDBG_Load.");
			}

		}

		private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			TimerHandler();
		}

		/// <summary>
		/// Runs on the UI thread because of the timer's SynchronizingObject; exceptions are traced
		/// so a failing refresh does not end the timer.
		/// </summary>
		private void TimerHandler()
		{
			try
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Within FormDBG, timer triggered at " + System.DateTime.Now);
				DoUpdate(false);
			}
			catch(Exception e)
			{
				SMTraceUtility.Trace(SVDTraceLevels.SV_DEBUG_LEVEL_ERR,e);
			}
			finally
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Within FormDBG, timer trigger handled.");
			}
		}

		/// <summary>
		/// Labels are cleared first, so a field missing from this response shows blank. Rows whose
		/// first column is not a key in the map are skipped. A label in the default color always
		/// turns red when its field appears. A red label returns to the default color only when its
		/// value equals the stored last value, ignoring case. Example: a stored "589" and a new
		/// "589" turn a red label black, while "590" keeps it red. A conversion exception in
		/// SetLabelText stops the loop, leaving the remaining labels and the pilot list unset, and
		/// is traced by the caller.
		/// </summary>
		public void Bind2Data(bool bIsInitial)
		{
			if(       mResp == null) return;
			Reset();

			if(     mResp.m_strListOfDynamicContent == null || 
				mResp.m_strListOfDynamicContent.Length < 0)
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "The response received from server is empty within " + MethodInfo.GetCurrentMethod());
				return;
			}

			// Each element is taken as a row with the field name at index 0 and its value at index
			// 1.
			List<string[]> lstArrItems = Utility.SingleRowStringSplit(mResp.m_strListOfDynamicContent);
			if(lstArrItems == null)
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "The resulting list from response is empty within " + MethodInfo.GetCurrentMethod());
				return;
			}

			string strDataFieldName=string.Empty;
			ControlWrapper cw = null;
			HPLabel lbl       = null;
			foreach(string[] strItem in lstArrItems)
			{
				strDataFieldName = strItem[0].Trim();
				if(gsHtDataField2ControlWrapper.ContainsKey(strDataFieldName))
				{
					cw  = (ControlWrapper) gsHtDataField2ControlWrapper[strDataFieldName];
					lbl = cw.lbl;
				
					// step 1: introduce color changing
					if(lbl.ForeColor == gscDefaultColor)
					{
						lbl.ForeColor = gscNewColor;
					}
					else if(lbl.ForeColor == gscNewColor)
					{
						string strLastValue;
						if( mDictLastValues.TryGetValue(strDataFieldName, out strLastValue) && strLastValue != null &&
							strLastValue.ToUpper() == strItem[1].ToUpper())
						{
							lbl.ForeColor = gscDefaultColor;
						}
						else
						{
							lbl.ForeColor = gscNewColor;
						}
					}

					// step 2: setting data
					SetLabelText(ref lbl,strDataFieldName,strItem[1]);
					// Stored after the color step, so the next refresh compares against this
					// value.
					mDictLastValues[strDataFieldName] = strItem[1];
				}
				strDataFieldName = string.Empty;
			}

			// The pilot list is filled from a separate response string, and the initial flag is
			// passed through.
			Utility.SetupMultiRowListView(ref lvServicePilots, mResp.m_strListOfServicePilots,bIsInitial);
		}

		/// <summary>
		/// Four fields hold numeric codes that are turned into names: the service type through
		/// GetServiceName, and the others through enum types found by their full names in this
		/// namespace. A number that matches no enum member makes Enum.GetName return null. A
		/// non-numeric value makes Convert.ToInt32 throw. Any other field is shown as the raw
		/// string.
		/// </summary>
		private void SetLabelText(ref HPLabel lbl, string strDataFieldName, string value)
		{
			switch(strDataFieldName)
			{				
				case "m_serviceType":
					lbl.Text = GetServiceName(Convert.ToInt32(value));
					break;
				case "m_hdrSessionState":
					lbl.Text = Enum.GetName(System.Type.GetType("PelsaTor.WwanDiagnostics.eHDRSessionState"), Convert.ToInt32(value));
					break;
				case "m_accessNetworkAAAStatus":
					lbl.Text = Enum.GetName(System.Type.GetType("PelsaTor.WwanDiagnostics.eAuthNetAAAStatus"), Convert.ToInt32(value));
					break;
				case "m_packetCallCtlState":
					lbl.Text = Enum.GetName(System.Type.GetType("PelsaTor.WwanDiagnostics.ePacketSessionState"), Convert.ToInt32(value));
					break;
				default:
					lbl.Text = value;
					break;
			}
		}

		/// <summary>
		/// Maps an index into a fixed table and returns an empty string outside it. Example: 2
		/// gives "EvDO", while 6 or -1 give String.Empty.
		/// </summary>
		private string GetServiceName(int currentService)
		{
			String [] values = { "Not Connected", "1xRTT", "EvDO", "AMPS", "GSM", "UMTS" };

			if( currentService >= 0 && currentService < values.GetLength(0))
				return values[currentService];
			else
				return String.Empty;
		}
		/// <summary>
		/// Sends the request with the push-back action and a two-element parameter array, creating
		/// a response object first if none exists. Unlike QueryBackendService, it does not read the
		/// response back from the array.
		/// </summary>
		private void PushBack2Server()
		{
			mReq.actionType = PoundPoundCommandActionType.POUNDPOUNDCOMMAND_ACTION_TYPE_PUSH_BACK_TO_SERVER;

			object[] @params = new object[2];
			@params[0] = mReq;
			if(       mResp == null)	mResp = new PoundPoundCommandResponseDEBUG();
			@params[1] = mResp; 

			Utility.InteractWithService(mType, ref @params);
		}

		/// <summary>
		/// Always reports true; no check is made here.
		/// </summary>
		public bool HasPassedMSLValidating()
		{
			return true;
		}

		/// <summary>
		/// The third parameter is set only on the initial call and stays null otherwise. After the
		/// call, mResp is taken from the array slot, so the service can replace the response
		/// object. Exceptions are traced and swallowed, so Bind2Data then runs with whatever mResp
		/// holds.
		/// </summary>
		private void QueryBackendService(bool bIsInitial)
		{
			try
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Enter QueryBackendService at " + MethodInfo.GetCurrentMethod());

				mReq.actionType = PoundPoundCommandActionType.POUNDPOUNDCOMMAND_ACTION_TYPE_GET_DEBUG_INFO;

				object[] @params = new object[3];
				@params[0]      = mReq;
				@params[1]      = mResp;
				if(bIsInitial)  @params[2] = true;

				Utility.InteractWithService(mType,ref @params);

				mResp = (PoundPoundCommandResponseDEBUG) @params[1];

				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Within FormDBG, the resp from server is " + mResp.m_strListOfDynamicContent);
			}
			catch(Exception ex)
			{
				// trace it
				SMTraceUtility.Trace(SVDTraceLevels.SV_DEBUG_LEVEL_ERR, ex);	
			}
			finally
			{
				SMTraceUtility.Info(SVDTraceLevels.SV_DEBUG_LEVEL_INFO, "Exit QueryBackendService at " + MethodInfo.GetCurrentMethod());
			}
		}

		/// <summary>
		/// The keys must match the field names in column 0 of the response rows. The table is
		/// static and rebuilt by each new form, so the newest instance's labels replace any earlier
		/// ones.
		/// </summary>
		private void CreateMapping()
		{
			gsHtDataField2ControlWrapper = new Hashtable();

			gsHtDataField2ControlWrapper.Add("m_serviceType",               new ControlWrapper( "ULONG",  "Service Type",       ref lblCurrentService));
			gsHtDataField2ControlWrapper.Add("m_signalStrengthRssi",        new ControlWrapper( "ULONG",  "RSSI (Received Signal Strength Indication", ref lblRSSI));
			gsHtDataField2ControlWrapper.Add("m_signalStrengthDbm",         new ControlWrapper( "ULONG",  "Yes another sigstrength",  ref lblSignalStrength));
			gsHtDataField2ControlWrapper.Add("m_roaming",                   new ControlWrapper( "ULONG",  "Roaming",  ref lblRommIndicator));
			gsHtDataField2ControlWrapper.Add("m_channel",                   new ControlWrapper( "ULONG",  "Channel",            ref lblChannel));
			gsHtDataField2ControlWrapper.Add("m_sid",                       new ControlWrapper( "ULONG",  "SID",            ref lblSID));
			gsHtDataField2ControlWrapper.Add("m_nid",                       new ControlWrapper( "ULONG",  "NID",            ref lblNID));
			gsHtDataField2ControlWrapper.Add("m_packetZoneId",              new ControlWrapper( "ULONG",  "Packet Zone ID",            ref lblPackeZoneID));
			gsHtDataField2ControlWrapper.Add("m_packetCallCtlState",        new ControlWrapper( "ULONG",  "Packet Call Control State",            ref lblPacketCallCtrlState));
			gsHtDataField2ControlWrapper.Add("m_lastMipError",              new ControlWrapper( "ULONG",  "Last MIP Error",            ref lblMIPErrorCode));
			gsHtDataField2ControlWrapper.Add("m_pilotPN",                   new ControlWrapper( "ULONG",  "Pilot PN",            ref lblPN));
			gsHtDataField2ControlWrapper.Add("m_subnetColorCode",           new ControlWrapper( "ULONG",  "Subnet Color Code",            ref lblSubnetColorCode));
			gsHtDataField2ControlWrapper.Add("m_hdrSessionState",           new ControlWrapper( "ULONG",  "Header Session State",            ref lblHDRSessionState));
			gsHtDataField2ControlWrapper.Add("m_subnetId",                  new ControlWrapper( "ULONG",  "Subnet ID",            ref lblSubnetID));
			gsHtDataField2ControlWrapper.Add("m_uati",                      new ControlWrapper( "ULONG",  "UATI",            ref lblUATI024));
			gsHtDataField2ControlWrapper.Add("m_accessNetworkAAAStatus",    new ControlWrapper( "ULONG",  "Access Network AAA Status",            ref lblAN_AAA));
			gsHtDataField2ControlWrapper.Add("m_packetErrorRate",           new ControlWrapper( "ULONG",  "Packet Error Rate",            ref lblPacketErrorRate));
			gsHtDataField2ControlWrapper.Add("m_frameErrorRate",            new ControlWrapper( "ULONG",  "Frame Error Rate",           ref lblFrameErrorRate));
			gsHtDataField2ControlWrapper.Add("m_pilotDominantPN",           new ControlWrapper( "ULONG",  "Pilot Dominant PN",           ref lblDominantPN));
			gsHtDataField2ControlWrapper.Add("m_MACIdx",                    new ControlWrapper( "ULONG",  "MAC Index",            ref lblMACIndex));
			gsHtDataField2ControlWrapper.Add("m_dataRateControlBps",        new ControlWrapper( "ULONG",  "DRC Request",            ref lblDRCRequest));
			gsHtDataField2ControlWrapper.Add("m_cdmaProtocolRev",           new ControlWrapper( "ULONG",  "P_REV",            ref lblP_Rev));
			gsHtDataField2ControlWrapper.Add("ipaddress",                   new ControlWrapper( "ULONG",  "IP Address",            ref lblIPAddress));
		}
		#endregion

		private void btnExport_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Exceptions are swallowed so that a failed clear does not stop the binding that follows.
		/// </summary>
		private void Reset()
		{
			try
			{
				lblRSSI.Text                 = String.Empty;
				lblCurrentService.Text       = String.Empty;
				lblSignalStrength.Text       = String.Empty;
				lblRommIndicator.Text        = String.Empty;
				lblChannel.Text              = String.Empty;
				lblRSSI.Text                 = String.Empty;
				lblSID.Text                  = String.Empty;
				lblNID.Text                  = String.Empty;
				lblPackeZoneID.Text          = String.Empty;
				lblPacketCallCtrlState.Text  = String.Empty;
				lblMIPErrorCode.Text         = String.Empty;
				lblIPAddress.Text            = String.Empty;
				lblPN.Text                   = String.Empty;
				lblSubnetColorCode.Text      = String.Empty;
				lblHDRSessionState.Text      = String.Empty;
				lblMACIndex.Text             = String.Empty;
				lblSubnetID.Text             = String.Empty;
				lblUATI024.Text              = String.Empty;
				lblAN_AAA.Text               = String.Empty;
				lblPacketErrorRate.Text      = String.Empty;
				lblDRCRequest.Text           = String.Empty;
				lblP_Rev.Text                = String.Empty;
				lblFrameErrorRate.Text       = String.Empty;
				lblDominantPN.Text           = String.Empty;
			
				this.lvServicePilots.Items.Clear();
			}
			catch{}
		}

		/// <summary>
		/// Fills every label with fixed literal strings rather than data from the service, and
		/// swallows exceptions.
		/// </summary>
		private void SetWithDefaultValue()
		{
			try
			{
				lblCurrentService.Text       = "";
				lblSignalStrength.Text       = "-116";
				lblRommIndicator.Text        = "160";
				lblChannel.Text              = "589";
				lblRSSI.Text                 = "-116";
				lblSID.Text                  = "0";
				lblNID.Text                  = "7";
				lblPackeZoneID.Text          = "7";
				lblPacketCallCtrlState.Text  = "No Call";
				lblMIPErrorCode.Text         = "0";
				lblIPAddress.Text            = "0.0.0.0";
				lblPN.Text                   = "0";
				lblSubnetColorCode.Text      = "0";
				lblHDRSessionState.Text      = "State close";
				lblSubnetID.Text             = "0";
				lblMACIndex.Text             = "0";
				lblUATI024.Text              = "0x30303030303030303";
				lblAN_AAA.Text               = "Authenticated";
				lblPacketErrorRate.Text      = "0";
				lblDRCRequest.Text           = "2";
				lblP_Rev.Text                = "6";
				lblFrameErrorRate.Text       = "0";
				lblDominantPN.Text           = "288";
			}
			catch{}
		}

		private void hpGroupBox4_Enter(object sender, EventArgs e)
		{

		}

		private void FormDBG_KeyUp(object sender, KeyEventArgs e)
		{
			 switch (e.KeyValue) 
             {
                 // Close then raises OnClosed, which runs ExitHouseKeeping again.
                 case (int)Keys.Escape:
					 this.ExitHouseKeeping();
                     this.Close();
                     break;
             }
		}

		/// <summary>
		/// Stop comes before Dispose so that no further Elapsed events are queued. The field is not
		/// set to null, so the guard does not skip a second call, such as the Escape path followed
		/// by OnClosed.
		/// </summary>
		private void ExitHouseKeeping()
		{
			try
			{
				if(this.mTimer==null) return;
				this.mTimer.Stop();
				this.mTimer.Dispose();
			}
			catch{}
		}
	}
}
