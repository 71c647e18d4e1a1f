/*
 * Decides when to report a WWAN device's activation to a tracking server and sends the report as
 * an HTTP query. The constructor loads per-carrier history from the global application data, along
 * with the upload settings and server URL. TrackActivation compares the carrier's stored record
 * with the current device info, picks an Initial or Day45 message, builds the query URI and starts
 * an asynchronous upload. ProcessUploadResult handles the outcome: on an OK status it writes the
 * new record into cloned global data and adopts it only if the save succeeds. The isUploading flag
 * keeps a second report from starting while one is pending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.Business.Properties;
using System.Security.Cryptography;
using System.Configuration;
using System.Net;

namespace PelsaTor.Business.Controllers
{
    public class WwanActivationTrackingManager : IAsyncHttpUpload
    {
        #region Private Constant Members

        private const string UploadActionMutexName = "Contoso.UCM.PelsaTor.Presentation.WwanActivationTrackingManager.HttpUpload";
        private const string ActionQuery = "action=add";
        private const string ProductQueryName = "product";
        private const string FWQueryName = "fwversion";
        private const string SWQueryName = "swversion";
        private const string ESNQueryName = "esn";
        private const string IMEIQueryName = "imei";
        private const string ICCIDQueryName = "iccid";
        private const string MCCQueryName = "mcc";
        private const string MNCQueryName = "mnc";
        private const string PhoneNumQueryName = "phonenumber";
        private const string RandomNumQueryName = "randomnumber";
        private const string RequestStatusTitle = "Server Response HTTP Status: ";
        /// <summary>
        /// Compared with the device's MCC to choose which identifiers go into a report for a device
        /// without an ESN.
        /// </summary>
        private const string US_MCC_Code = "310";

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Set when an upload starts and cleared on every path through ProcessUploadResult. While
        /// it is set, TrackActivation returns at once.
        /// </summary>
        private bool isUploading = false;
        /// <summary>
        /// Age of the last Initial upload after which a Day45 report is sent.
        /// </summary>
        private readonly TimeSpan TimeSpan45Days = new TimeSpan(45, 0, 0, 0);
        private HttpActionSettings httpActionSettings;
        /// <summary>
        /// Maps carrier key to stored record string. It is replaced only after a successful save of
        /// global data.
        /// </summary>
        private ActivationHistoryRecords ActivationRecordList;
        private ActivationTrackingRecord activationTrackingRecord;
        /// <summary>
        /// Record for the report now being sent. It enters the history only when the upload returns
        /// OK.
        /// </summary>
        private ActivationTrackingRecord nextActivationTrackingRecord;

        private WwanDeviceInfo wwanDeviceInfo;
        private string _carrierKey;
        private string serverUrlString;
        private Uri uploadUri;
        private GlobalData globalData;

        #endregion

        #region Public Constructors

        public WwanActivationTrackingManager(string carrierKey)
        {
            _carrierKey = carrierKey;

            // History comes from the ActivationTracking list when it has entries, otherwise from
            // the single LastActivationTrackingData string.
            globalData = ApplicationManager.SettingsController.GetGlobalAppData();
            if (globalData != null)
            {
                if (globalData.ActivationTracking != null && globalData.ActivationTracking.Count > 0)
                    ActivationRecordList = new ActivationHistoryRecords(globalData.ActivationTracking);
                else                    
                    ActivationRecordList = new ActivationHistoryRecords(globalData.LastActivationTrackingData);
            }
            else
            {
                // Without global data, the history is empty and setup stops here. globalData stays
                // null, so TrackActivation always returns without reporting.
                ActivationRecordList = new ActivationHistoryRecords(String.Empty);
                string errMsg = "Cannot load Global Application Data";
                SMTraceUtility.Info(1, errMsg);
                return;
            }

            LoadHttpActionSettings();
            // A non-empty WWANActivationTrackingURL app setting overrides the default server URL
            // from Settings.
            string uploadUrl = ConfigurationManager.AppSettings["WWANActivationTrackingURL"];
            if (String.IsNullOrEmpty(uploadUrl))
                serverUrlString = Settings.Default.WwanActTrackingServerURL;
            else
                serverUrlString = uploadUrl;
        }

        #endregion

        #region Internal Methods

        public void TrackActivation(WwanDeviceInfo currentWwanDeviceInfo, string currentCarrierKey)
        {
            // Returns while an upload is pending, or when global data could not be loaded.
            if (isUploading || globalData == null) return;

            wwanDeviceInfo = currentWwanDeviceInfo;
            // This key replaces the one given to the constructor. ProcessUploadResult uses it to
            // file the result.
            _carrierKey = currentCarrierKey;
            if (wwanDeviceInfo == null)
            {
                SMTraceUtility.Info(2, "Missing WWAN device info");
                return;
            }

            // The carrier's stored string, or null, is parsed. A missing, malformed or
            // other-carrier record becomes an empty record with MessageType None.
            activationTrackingRecord = new ActivationTrackingRecord(ActivationRecordList.ContainsKey(_carrierKey) ? ActivationRecordList[_carrierKey] : null, _carrierKey);
            bool isDirty = false;
            nextActivationTrackingRecord = new ActivationTrackingRecord(wwanDeviceInfo, _carrierKey);
            // None sends Initial. Initial sends Initial again if identifiers changed, otherwise
            // Day45 once 45 days have passed. Day45 sends only a new Initial, and only if
            // identifiers changed. For example, an Initial uploaded 50 days ago with unchanged
            // identifiers gives 50 >= 45, so Day45 is sent.
            switch (activationTrackingRecord.MessageType)
            {
                case TrackingMessageType.None:
                    isDirty = true;
                    nextActivationTrackingRecord.MessageType = TrackingMessageType.Initial;
                    break;

                case TrackingMessageType.Initial:
                    if (RequireInitialActivation())
                    {
                        isDirty = true;
                        nextActivationTrackingRecord.MessageType = TrackingMessageType.Initial;
                    }
                    else 
                    {
                        if (DateTime.Now - activationTrackingRecord.UploadTime >= TimeSpan45Days)
                        {
                            isDirty = true;
                            nextActivationTrackingRecord.MessageType = TrackingMessageType.Day45;
                        }
                    }
                    break;

                case TrackingMessageType.Day45:
                    if (RequireInitialActivation())
                    {
                        isDirty = true;
                        nextActivationTrackingRecord.MessageType = TrackingMessageType.Initial;
                    }
                    break;
            }

            // Nothing to report, so no URI is built and no upload starts.
            if (!isDirty)
                return;

            CreateUploadData();
            AsyncHttpUpload uploadObject = new AsyncHttpUpload(httpActionSettings, this);
            // The flag is set before the upload call, so a TrackActivation arriving meanwhile
            // returns without starting a second one.
            isUploading = true;
            // The 45-day count runs from when the upload started, not from the server's reply.
            nextActivationTrackingRecord.UploadTime = DateTime.Now;
            HttpUploadResult uploadResult;
            uploadObject.AsyncUpload(uploadUri, null, out uploadResult);
        }

        bool IsGOBI { get { return _carrierKey != GlobalData.Key_TechnologyOnly; } }

        /// <summary>
        /// True when any identifier kept in the stored record is non-empty and differs from the
        /// device's current value. An empty stored field never forces a new Initial; for example, a
        /// stored ICCID of "" with a current ICCID present counts as no change.
        /// </summary>
        private bool RequireInitialActivation()
        {
            return (!String.IsNullOrEmpty(activationTrackingRecord.ESN) &&
                        activationTrackingRecord.ESN != wwanDeviceInfo.ESN) ||
                    (!String.IsNullOrEmpty(activationTrackingRecord.ICCID) &&
                        activationTrackingRecord.ICCID != wwanDeviceInfo.ICCID) ||
                    (!String.IsNullOrEmpty(activationTrackingRecord.IMSI) &&
                        activationTrackingRecord.IMSI != wwanDeviceInfo.IMSI) ||
                    (!String.IsNullOrEmpty(activationTrackingRecord.MDN) &&
                        activationTrackingRecord.MDN != wwanDeviceInfo.MDN);
        }

        private void LoadHttpActionSettings()
        {
            httpActionSettings = new HttpActionSettings();
            httpActionSettings.ActionMutexName = UploadActionMutexName;
            httpActionSettings.DataBufferSize = Settings.Default.DataBufferSize;
            httpActionSettings.DownloadTimeOutSec = Settings.Default.DownloadTimeOutSec;
            // Enum.Parse ignores case here. A setting string matching no enum name throws
            // ArgumentException out of the constructor.
            httpActionSettings.InterChangeDataFormat = (InterChangeDataFormat)Enum.Parse(typeof(InterChangeDataFormat), Settings.Default.InterChangeDataFormat, true);
            httpActionSettings.MsgBufferSize = Settings.Default.MsgBufferSize;
            httpActionSettings.requestMethod = (RequestMethod)Enum.Parse(typeof(RequestMethod), Settings.Default.WwanActTrackingRequestMethod, true);
            httpActionSettings.UploadTimeOutSec = Settings.Default.UploadTimeOutSec;
        }

        private string GetLast4PhoneNumDigits(string phoneNum)
        {
            // A missing number, or one shorter than 4 characters, gives an empty string, which
            // AddHttpQuery then leaves out.
            if (String.IsNullOrEmpty(phoneNum) || phoneNum.Length < 4)
            {
                SMTraceUtility.Info(2, "Invalid Phone Number: " + (String.IsNullOrEmpty(phoneNum) ? String.Empty : phoneNum));
                return String.Empty;
            }
            else
            {
                // For example, "12345678" gives "5678".
                return phoneNum.Substring(phoneNum.Length - 4, 4);
            }
        }

        private void AddHttpQuery(string queryName, string queryValue, StringBuilder buffer)
        {
            // An empty value never produces a name= pair; it is only traced as missing.
            if (String.IsNullOrEmpty(queryValue))
            {
                SMTraceUtility.Info(2, "Missing " + queryName);
                return;
            }
            // The "&" goes before every pair except the first in the buffer. Since
            // CreateUploadData starts with the action pair, each added pair gets one.
            string separator = (buffer.Length == 0 ? String.Empty : "&");
            // Only spaces are replaced here, with %20; other characters are appended as they are.
            buffer.Append(separator + queryName + "=" + queryValue.Replace(" ", "%20"));
        }

        private string GetPhoneNumberHash(string phoneNum)
        {
            // The UTF-16 bytes of the input, an IMEI in CreateUploadData, are hashed with SHA-1.
            // The 20 hash bytes are read back as UTF-16 text, giving a 10-character string.
            byte[] phoneNumBytes = Encoding.Unicode.GetBytes(phoneNum);
            SHA1 sHA = new SHA1Managed();
            byte[] hashData = sHA.ComputeHash(phoneNumBytes);
            return Encoding.Unicode.GetString(hashData);
        }

        private void CreateUploadData()
        {
            StringBuilder buffer = new StringBuilder(64);
            buffer.Append(ActionQuery);

            AddHttpQuery(ProductQueryName, wwanDeviceInfo.Model, buffer);
            AddHttpQuery(FWQueryName, wwanDeviceInfo.Firmware, buffer);
            AddHttpQuery(SWQueryName, "3.3.3.18 2602p", buffer);

            // Devices with an ESN send only the ESN and the phone digits; no mcc or mnc is sent.
            if (!String.IsNullOrEmpty(wwanDeviceInfo.ESN))
            {
                AddHttpQuery(ESNQueryName, wwanDeviceInfo.ESN, buffer);
                AddHttpQuery(PhoneNumQueryName, GetLast4PhoneNumDigits(wwanDeviceInfo.MDN), buffer);
            }
            else
            {
                // A matching MCC sends IMEI, ICCID and the last four MDN digits. Any other MCC
                // sends only the hashed IMEI as randomnumber.
                if (wwanDeviceInfo.MCC == US_MCC_Code)
                {
                    if (!String.IsNullOrEmpty(wwanDeviceInfo.IMEI))
                        AddHttpQuery(IMEIQueryName, wwanDeviceInfo.IMEI, buffer);
                    else
                        AddHttpQuery(IMEIQueryName, String.Empty, buffer);
                    if (!String.IsNullOrEmpty(wwanDeviceInfo.ICCID))
                        AddHttpQuery(ICCIDQueryName, wwanDeviceInfo.ICCID, buffer);
                    else
                        AddHttpQuery(ICCIDQueryName, String.Empty, buffer);
                    AddHttpQuery(PhoneNumQueryName, GetLast4PhoneNumDigits(wwanDeviceInfo.MDN), buffer);
                }
                else
                {
                    if (!String.IsNullOrEmpty(wwanDeviceInfo.IMEI))
                        AddHttpQuery(RandomNumQueryName, GetPhoneNumberHash(wwanDeviceInfo.IMEI), buffer);
                    else
                        AddHttpQuery(RandomNumQueryName, String.Empty, buffer);
                }

                if (!String.IsNullOrEmpty(wwanDeviceInfo.MCC))
                    AddHttpQuery(MCCQueryName, wwanDeviceInfo.MCC, buffer);
                else
                    AddHttpQuery(MCCQueryName, String.Empty, buffer);

                if (!String.IsNullOrEmpty(wwanDeviceInfo.MNC))
                    AddHttpQuery(MNCQueryName, wwanDeviceInfo.MNC, buffer);
                else
                    AddHttpQuery(MNCQueryName, String.Empty, buffer);
            }

            // The server URL supplies scheme, host and path. Setting Query replaces any query the
            // URL already had.
            UriBuilder uriBuilder = new UriBuilder(serverUrlString);
            uriBuilder.Query = buffer.ToString();
            uploadUri = uriBuilder.Uri;
            SMTraceUtility.Info(2, "WWAN Activation Tracking Submission:" + Environment.NewLine + uploadUri.ToString());
        }

        /// <summary>
        /// Clears isUploading on every path so the next TrackActivation can run. A transport
        /// failure or a non-OK status is only traced and leaves the stored history as it was, so a
        /// later TrackActivation reaches the same decision again.
        /// </summary>
        public void ProcessUploadResult(bool uploadSucceeded, PelsaTor.Common.HttpUploadResult uploadResult)
        {
            if (!uploadSucceeded)
            {
                // Exception details are traced only when the result carries an exception.
                if (uploadResult.UploadException != null)
                    SMTraceUtility.Info(2, "WWAN Activation Tracking Submission Failed" + Environment.NewLine + uploadResult.ExceptionSource.ToString() + Environment.NewLine + uploadResult.UploadException.Message + Environment.NewLine + uploadResult.UploadException.StackTrace);
                isUploading = false;
                return;
            }

            if (uploadResult.StatusCode != HttpStatusCode.OK)
            {
                SMTraceUtility.Info(2, "WWAN Activation Tracking Submission Failed" + Environment.NewLine + RequestStatusTitle + uploadResult.StatusDescription);
                isUploading = false;
                return;
            }

            string lastRecord = nextActivationTrackingRecord.ToRecord();
            // Changes go into clones, so the live history and global data change only if the save
            // succeeds.
            ActivationHistoryRecords clonedRecords = ActivationRecordList.Clone() as ActivationHistoryRecords;
            if (clonedRecords.ContainsKey(_carrierKey))
                clonedRecords[_carrierKey] = lastRecord;
            else
                clonedRecords.Add(_carrierKey, lastRecord);

            GlobalData cloneGlobalData = globalData.Clone() as GlobalData;
            if (cloneGlobalData != null)
            {
                cloneGlobalData.ActivationTracking = clonedRecords.ToRecordList();
                // The single-string form is cleared once the list form is written, so the
                // constructor will read the list next time.
                cloneGlobalData.LastActivationTrackingData = String.Empty;
                // If the save fails, the new record is dropped and the in-memory state stays as it
                // was.
                if (ApplicationManager.SettingsController.SetGlobalAppData(cloneGlobalData))
                {
                    globalData = cloneGlobalData;
                    ActivationRecordList = clonedRecords;
                }
            }

            SMTraceUtility.Info(3, RequestStatusTitle + uploadResult.StatusDescription);
            isUploading = false;
        }
        #endregion

        #region Activation Record Management

        /// <summary>
        /// TrackActivation moves a carrier through these values: None means never reported, then
        /// Initial, then Day45.
        /// </summary>
        public enum TrackingMessageType { None, Initial, Day45 };

        /// <summary>
        /// One report's data, stored as seven comma-separated fields: message type, upload time,
        /// ESN, ICCID, IMSI, MDN and carrier key.
        /// </summary>
        public class ActivationTrackingRecord
        {
            const char DataSeparator = ',';
            /// <summary>
            /// The zz specifier writes the UTC offset as hours only, such as +02, without minutes.
            /// </summary>
            public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:sszz";

            public TrackingMessageType MessageType;
            public DateTime UploadTime;
            public string ESN;
            public string ICCID;
            public string IMSI;
            public string MDN;
            public string CarrierKey;

            ActivationTrackingRecord()
            {
            }

            /// <summary>
            /// Builds a record from live device info with type None and minimum time;
            /// TrackActivation then sets the type and upload time. Null ESN, ICCID and IMSI become
            /// empty, while MDN is copied as it is.
            /// </summary>
            public ActivationTrackingRecord(WwanDeviceInfo wwanInfo, string carrierKey)
            {
                MessageType = TrackingMessageType.None;
                UploadTime = DateTime.MinValue;
                MDN = wwanInfo.MDN;
                ESN = String.IsNullOrEmpty(wwanInfo.ESN) ? String.Empty : wwanInfo.ESN;
                ICCID = String.IsNullOrEmpty(wwanInfo.ICCID) ? String.Empty : wwanInfo.ICCID;
                IMSI = String.IsNullOrEmpty(wwanInfo.IMSI) ? String.Empty : wwanInfo.IMSI;
                CarrierKey = carrierKey;
            }

            public ActivationTrackingRecord(string carrierKey)
            {
                SetEmptyRecord();
                CarrierKey = carrierKey;
            }

            /// <summary>
            /// Parses a stored string. If it is empty, malformed or belongs to another carrier, the
            /// result is an empty None record, which TrackActivation treats as never reported.
            /// </summary>
            public ActivationTrackingRecord(string record, string carrierKey) // carrierKey = _ or PSIM's
            {
                if (String.IsNullOrEmpty(record))
                {
                    SetEmptyRecord();
                    CarrierKey = carrierKey;
                    return;
                }

                string recordCarrierKey;
                // A six-field record has no key field and counts as Key_TechnologyOnly, so it
                // matches only when that key is requested.
                if (!GetCarrierKeyFromRecord(record, out recordCarrierKey) || recordCarrierKey != carrierKey)
                {
                    SetEmptyRecord();
                    CarrierKey = carrierKey;
                    return;                    
                }

                string[] data = record.Split(DataSeparator);
                // A bad type name, a bad date or a short array throws here, and the record is
                // reset to empty.
                try
                {
                    MessageType = (TrackingMessageType)Enum.Parse(typeof(TrackingMessageType), data[0], true);
                    UploadTime = DateTime.Parse(data[1]);
                    ESN = data[2];
                    ICCID = data[3];
                    IMSI = data[4];
                    MDN = data[5];
                }
                catch (Exception exp)
                {
                    SMTraceUtility.Info(2, "Bad ActivationTrackingRecord: " + record);
                    SMTraceUtility.Trace(0, exp);
                    SetEmptyRecord();
                }

                // Overrides the Key_TechnologyOnly that SetEmptyRecord leaves behind on the catch
                // path.
                CarrierKey = carrierKey;
            }

            /// <summary>
            /// Reads the carrier key from the field count. Seven fields give the last field, six
            /// give Key_TechnologyOnly, and any other count fails; on failure the out value is
            /// Key_TechnologyOnly. For example, "Initial,t,e,i,s,m,K" gives K and true, while an
            /// empty seventh field gives false.
            /// </summary>
            public static bool GetCarrierKeyFromRecord(string record, out string carrierKey)
            {
                bool success = false;
                carrierKey = GlobalData.Key_TechnologyOnly;
                if (String.IsNullOrEmpty(record))
                    return success;

                string[] data = record.Split(DataSeparator);
                switch (data.Length)
                {
                    case 7:
                        carrierKey = data[6];
                        if (String.IsNullOrEmpty(carrierKey))
                        {
                            SMTraceUtility.Info(2, "Bad ActivationTrackingRecord: " + record);
                            carrierKey = GlobalData.Key_TechnologyOnly;
                            success = false;
                        }
                        else
                            success = true;
                        break;
                    case 6:
                        success = true;
                        break;
                    default:
                        SMTraceUtility.Info(2, "Bad ActivationTrackingRecord: " + record);
                        break;
                }
                return success;
            }

            private void SetEmptyRecord()
            {
                MessageType = TrackingMessageType.None;
                UploadTime = DateTime.MinValue;
                ESN = String.Empty;
                ICCID = String.Empty;
                IMSI = String.Empty;
                MDN = String.Empty;
                CarrierKey = GlobalData.Key_TechnologyOnly;
            }

            public string ToRecord()
            {
                // Produces the seven-field form that GetCarrierKeyFromRecord and the parsing
                // constructor read back. Any null field becomes an empty field.
                return String.Concat(
                    MessageType.ToString(), DataSeparator,
                    UploadTime.ToString(DateTimeFormat), DataSeparator,
                    String.IsNullOrEmpty(ESN) ? String.Empty : ESN, DataSeparator,
                    String.IsNullOrEmpty(ICCID) ? String.Empty : ICCID, DataSeparator,
                    String.IsNullOrEmpty(IMSI) ? String.Empty : IMSI, DataSeparator,
                    MDN, DataSeparator,
                    CarrierKey);
            }
        }

        /// <summary>
        /// Maps each carrier key to that carrier's latest stored record string, so there is at most
        /// one record per carrier.
        /// </summary>
        public class ActivationHistoryRecords : Dictionary<string, string>, ICloneable
        {
            /// <summary>
            /// Reads a single record string. If its key cannot be read, it is dropped and the map
            /// stays empty.
            /// </summary>
            public ActivationHistoryRecords(string record)
                : base(1)
            {
                if (String.IsNullOrEmpty(record))
                    return;
                string carrierKey = GlobalData.Key_TechnologyOnly;
                if (!ActivationTrackingRecord.GetCarrierKeyFromRecord(record, out carrierKey))
                    return;

                Add(carrierKey, record);
            }

            /// <summary>
            /// Capacity is the list length, or 1 for a null list. Unreadable records are skipped,
            /// and when carrier keys repeat, the later record in the list wins.
            /// </summary>
            public ActivationHistoryRecords(List<string> recordList)
                : base(recordList == null ? 1 : recordList.Count)
            {
                if (recordList == null || recordList.Count == 0)
                    return;
                string carrierKey = GlobalData.Key_TechnologyOnly;
                foreach (string record in recordList)
                {
                    if (!ActivationTrackingRecord.GetCarrierKeyFromRecord(record, out carrierKey))
                        continue;

                    if (ContainsKey(carrierKey))
                        this[carrierKey] = record;
                    else
                        Add(carrierKey, record);
                }
            }

            public List<string> ToRecordList()
            {
                List<string> records = new List<string>(Count);
                // The list follows dictionary enumeration order, which is not defined to match
                // insertion order.
                foreach (string val in Values)
                    records.Add(val);
                return records;
            }

            /// <summary>
            /// The copy has its own storage, so edits to it do not reach the original.
            /// </summary>
            public object Clone()
            {
                // Built from an empty string, so the constructor adds nothing before the pairs are
                // copied in.
                ActivationHistoryRecords copy = new ActivationHistoryRecords(String.Empty);
                foreach (KeyValuePair<string, string> record in this)
                    copy.Add(record.Key, record.Value);
                return copy;
            }
        }

        #endregion
    }
}
