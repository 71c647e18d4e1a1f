/*
 * Decides when a WWAN device's activation is reported to a tracking server, builds the HTTP GET
 * query for that report and records the outcome in the global application data. The last
 * successful report per carrier key is kept as a comma-separated record string in
 * ActivationHistoryRecords, loaded from GlobalData by the constructor. TrackActivation compares
 * the stored record for the current key with the current WwanDeviceInfo and picks an Initial or
 * Day45 message. It then builds uploadUri through CreateUploadData and starts an AsyncHttpUpload
 * with this object as the callback. ProcessUploadResult writes the new record back through
 * ApplicationController and clears isUploading, which keeps one upload in flight at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Configuration;

using PelsaTor.Common;
using PelsaTor.Presentation.Properties;

namespace PelsaTor.Presentation
{
    public class WwanActivationTrackingManager : IAsyncHttpUpload
    {
        private const string UploadActionMutexName = "Torritix.UCM.PelsaTor.Presentation.WwanActivationTrackingManager.HttpUpload";
        /// <summary>
        /// Every query starts with this pair, so each pair that AddHttpQuery adds afterwards gets a
        /// leading '&amp;'.
        /// </summary>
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
        /// Compared with wwanDeviceInfo.MCC to pick the US GSM branch in CreateUploadData.
        /// </summary>
        private const string US_MCC_Code = "310";
        /// <summary>
        /// Age after which TrackActivation follows a saved Initial report with a Day45 report.
        /// </summary>
        private readonly TimeSpan TimeSpan45Days = new TimeSpan(45, 0, 0, 0); // day

        private HttpActionSettings httpActionSettings;

        #region Tacking Record Manager
        /// <summary>
        /// Stored by name in the first record field; None means no report has yet succeeded for
        /// that carrier key.
        /// </summary>
        public enum TrackingMessageType
        {
            None = 0,
            Initial = 1,
            Day45 = 2
        }

        /// <summary>
        /// One saved report, written by ToRecord as seven comma-separated fields: type, upload
        /// time, ESN, ICCID, IMSI, MDN and carrier key. Older six-field records without a carrier
        /// key are still accepted.
        /// </summary>
        public class ActivationTrackingRecord
        {
            const char DataSeparator = ',';
            public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:sszz"; //2008-07-04T08:42:42-05:00

            public TrackingMessageType MessageType;
            public DateTime UploadTime;
            public string ESN;
            public string ICCID;
            public string IMSI;
            public string MDN;
            public string CarrierKey;

            /// <summary>
            /// Default constructor
            /// Don't use it
            /// </summary>
            private ActivationTrackingRecord()
            {
            }

            /// <summary>
            /// A new record from current WWAN information
            /// </summary>
            /// <param name="wwanInfo"></param>
            /// <param name="carrierKey"></param>
            public ActivationTrackingRecord(WwanDeviceInfo wwanInfo, string carrierKey)
            {
                // Type and time stay empty here; TrackActivation sets the type and stamps the time
                // just before the upload starts.
                MessageType = TrackingMessageType.None;
                UploadTime = DateTime.MinValue;
                MDN = wwanInfo.MDN;
                // Null identifiers become empty strings, matching what a parsed or empty record
                // holds.
                ESN = string.IsNullOrEmpty(wwanInfo.ESN) ? string.Empty : wwanInfo.ESN;
                ICCID = string.IsNullOrEmpty(wwanInfo.ICCID) ? string.Empty : wwanInfo.ICCID;
                IMSI = string.IsNullOrEmpty(wwanInfo.IMSI) ? string.Empty : wwanInfo.IMSI;
                CarrierKey = carrierKey;
            }

            /// <summary>
            /// A new empty record
            /// </summary>
            public ActivationTrackingRecord(string carrierKey)
            {
                SetEmptyRecord();
                CarrierKey = carrierKey;
            }

            /// <summary>
            /// Parse activation message history from a string
            /// </summary>
            public ActivationTrackingRecord(string record, string carrierKey)
            {
                // A null or empty history line means nothing has been reported for this key yet.
                if(string.IsNullOrEmpty(record))
                {
                    SetEmptyRecord();
                    CarrierKey = carrierKey;
                    return;
                }

                // A six-field legacy record yields "_" here, so it matches only when the requested
                // key is also "_"; any mismatch gives an empty record, which TrackActivation
                // treats as never reported.
                string recordCarrierKey = "_";
                if(!GetCarrierKeyFromRecord(record, out recordCarrierKey)
                    || recordCarrierKey != carrierKey)
                {
                    SetEmptyRecord();
                    CarrierKey = carrierKey;
                    return;
                }

                // GetCarrierKeyFromRecord has already ensured six or seven fields, so the catch
                // mainly handles an unknown type name or an upload time that does not parse.
                string[] data = record.Split(DataSeparator);
                try
                {
                    // Case-insensitive; Enum.Parse also accepts numeric text, so "1" reads as
                    // Initial.
                    MessageType = (TrackingMessageType)Enum.Parse(typeof(TrackingMessageType), data[0], true);
                    UploadTime = DateTime.Parse(data[1]);
                    ESN = data[2];
                    ICCID = data[3];
                    IMSI = data[4];
                    MDN = data[5];
                }
                catch
                {
                    SMTraceUtility.Trace(SeverityLevel.Error, "Bad ActivationTrackingRecord: " + record);
                    // CarrierKey is still set from the argument below, so the reset record belongs
                    // to the requested key.
                    SetEmptyRecord();
                }

                CarrierKey = carrierKey;
            }

            /// <summary>
            /// Get carrier key if there is one
            /// </summary>
            /// <param name="record"></param>
            /// <param name="carrierKey"></param>
            /// <returns></returns>
            static public bool GetCarrierKeyFromRecord(string record, out string carrierKey)
            {
                // Returns true with the seventh field as key, true with "_" for a six-field
                // record, and false with "_" otherwise. Example: "Initial,t,e,c,i,m,K" gives K,
                // while "Initial,t,e,c,i,m," gives false because the key field is empty.
                bool ret = false;
                carrierKey = "_";
                if (string.IsNullOrEmpty(record))
                {
                    return ret;
                }

                string[] data = record.Split(DataSeparator);
                switch (data.Length)
                {
                    case 7:
                        carrierKey = data[6];
                        if(string.IsNullOrEmpty(carrierKey))
                        {
                            SMTraceUtility.Trace(SeverityLevel.Error, "Bad ActivationTrackingRecord: " + record);
                            carrierKey = "_";
                            ret = false;
                        }
                        else
                        {
                            ret = true;
                        }
                        break;
                    case 6:
                        // backward compatible
                        ret = true;
                        break;
                    default:
                        SMTraceUtility.Trace(SeverityLevel.Error, "Bad ActivationTrackingRecord: " + record);
                        break;
                }

                return ret;
            }

            /// <summary>
            /// Resets the record to the never-reported state; "_" is the same key that legacy
            /// six-field records get.
            /// </summary>
            private void SetEmptyRecord()
            {
                MessageType = TrackingMessageType.None;
                UploadTime = DateTime.MinValue;
                ESN = string.Empty;
                ICCID = string.Empty;
                IMSI = string.Empty;
                MDN = string.Empty;
                CarrierKey = "_";
            }

            /// <summary>
            /// Create pref save format record
            /// </summary>
            /// <returns></returns>
            public string ToRecord()
            {
                // Field values must not contain commas, because the readers split on them and
                // accept only six or seven parts.
                return 
                    MessageType.ToString()  + DataSeparator
                    + UploadTime.ToString(DateTimeFormat) + DataSeparator
                    + (string.IsNullOrEmpty(ESN) ? string.Empty : ESN) + DataSeparator
                    + (string.IsNullOrEmpty(ICCID) ? string.Empty : ICCID) + DataSeparator
                    + (string.IsNullOrEmpty(IMSI) ? string.Empty : IMSI) + DataSeparator
                    + MDN + DataSeparator
                    + CarrierKey;
            }
        }

        /// <summary>
        /// Maps each carrier key to its latest raw record string; ToRecordList turns it back into
        /// the list stored in GlobalData.ActivationTracking.
        /// </summary>
        public class ActivationHistoryRecords : Dictionary<string, string>, ICloneable
        {
            /// <summary>
            /// Parse one single line
            /// </summary>
            /// <param name="record"></param>
            public ActivationHistoryRecords(string record)
                :base(1)
            {
                if (string.IsNullOrEmpty(record))
                {
                    return;
                }

                string carrierKey;
                // A record whose key cannot be read is dropped; a legacy six-field line is stored
                // under "_".
                if (!ActivationTrackingRecord.GetCarrierKeyFromRecord(record, out carrierKey))
                {
                    return;
                }

                Add(carrierKey, record);
            }

            /// <summary>
            /// Parse multiple lines
            /// </summary>
            /// <param name="recordList"></param>
            public ActivationHistoryRecords(List<string> recordList)
                :base((null ==recordList) ? 1 : recordList.Count)
            {
                if (null == recordList || 0 == recordList.Count)
                {
                    return;
                }

                string carrierKey;
                foreach (string record in recordList)
                {
                    // When records share a key, the later one in the list wins. Example: lines for
                    // K, K and L leave two entries, with K holding the second line.
                    if (ActivationTrackingRecord.GetCarrierKeyFromRecord(record, out carrierKey))
                    {
                        if (ContainsKey(carrierKey))
                        {
                            this[carrierKey] = record;
                        }
                        else
                        {
                            Add(carrierKey, record);
                        }
                    }
                }
            }

            /// <summary>
            /// For preference saving
            /// </summary>
            /// <returns></returns>
            public List<string> ToRecordList()
            {
                // The order is the dictionary's enumeration order, not the order of the list the
                // records came from.
                List<string> recordList = new List<string>(Count);
                foreach (string record in this.Values)
                {
                    // no need to remove repeat items
                    recordList.Add(record);
                }

                return recordList;
            }

            #region ICloneable Members

            /// <summary>
            /// The copy has its own storage, so writes to it do not show up in the original.
            /// </summary>
            public object Clone()
            {
                // Built from an empty string so the copy starts with no entries.
                ActivationHistoryRecords copy = new ActivationHistoryRecords(string.Empty);
                foreach (KeyValuePair<string, string> record in this)
                {
                    copy.Add(record.Key, record.Value);
                }

                return copy;
            }

            #endregion
        }
        #endregion

        #region Data Member
        /// <summary>
        /// Loaded in the constructor and replaced only after SetGlobalAppData accepts a successful
        /// report.
        /// </summary>
        ActivationHistoryRecords ActivationRecordList;
        /// <summary>
        /// Previous report for the current key; RequireInitialActivation compares it with the
        /// current device.
        /// </summary>
        ActivationTrackingRecord activationTrackingRecord;
        /// <summary>
        /// Report being uploaded; its type and start time are saved by ProcessUploadResult on
        /// success.
        /// </summary>
        ActivationTrackingRecord nextActivationTrackingRecord;
        WwanDeviceInfo wwanDeviceInfo;
        /// <summary>
        /// ProcessUploadResult stores the record under this key; TrackActivation overwrites it on
        /// each call.
        /// </summary>
        string _carrierKey; // for GOBI only

        string torritixServerUrlString;
        Uri uploadUri;

        /// <summary>
        /// Set when an upload starts and cleared on every path of ProcessUploadResult;
        /// TrackActivation returns at once while it is true.
        /// </summary>
        private bool isUploading;
        #endregion

        #region Propertites
        private bool IsGOBI
        {
            get
            {
                return _carrierKey != "_";
            }
        }
        #endregion

        #region IAsyncHttpUpload Members

        /// <summary>
        /// WWAN tracking message concluded
        /// </summary>
        /// <param name="uploadSucceeded"></param>
        /// <param name="uploadResult"></param>
        public void ProcessUploadResult(bool uploadSucceeded, HttpUploadResult uploadResult)
        {
            // On failure nothing is saved, so the next TrackActivation call picks the same report
            // again.
            if (!uploadSucceeded) // HttpMonitor failed to send WWAN tracking info
            {
                if (null != uploadResult.UploadException)
                {
                    SMTraceUtility.Info(SeverityLevel.Warning, "WWAN Activation Tracking Submission Failed"
                        + Environment.NewLine
                        + uploadResult.ExceptionSource.ToString()
                        + Environment.NewLine
                        + uploadResult.UploadException.Message
                        + Environment.NewLine
                        + uploadResult.UploadException.StackTrace
                        );
                }

                isUploading = false;

                return;
            }

            // Only HTTP 200 counts as success; any other status is handled like a failed upload.
            if (HttpStatusCode.OK != uploadResult.StatusCode)
            {
                SMTraceUtility.Info(SeverityLevel.Warning,
                    "WWAN Activation Tracking Submission Failed"
                    + Environment.NewLine
                    + RequestStatusTitle + uploadResult.StatusDescription
                    );

                isUploading = false;
                return;
            }

            // Transmission is succeeded, save prop now
            string record = nextActivationTrackingRecord.ToRecord();

            // Changes go into a clone, so ActivationRecordList keeps its old content if the save
            // is rejected.
            ActivationHistoryRecords newActivationTrackingHistoryRecords = ActivationRecordList.Clone() as ActivationHistoryRecords;
            if (newActivationTrackingHistoryRecords.ContainsKey(_carrierKey))
            {
                newActivationTrackingHistoryRecords[_carrierKey] = record;
            }
            else
            {
                newActivationTrackingHistoryRecords.Add(_carrierKey, record);
            }

            #region New Global Data Process
            // GlobalData is cloned as well and receives the whole record list; emptying
            // LastActivationTrackingData means the constructor reads the list from then on.
            GlobalData helper = globalData.Clone() as GlobalData;
            helper.ActivationTracking = newActivationTrackingHistoryRecords.ToRecordList();
            // make sure all old it com mets are removed
            helper.LastActivationTrackingData = string.Empty;
            // save data only when we have global application data and iff timestamp fits
            if (ApplicationController.Instance.SetGlobalAppData(helper))
            {
                // The in-memory copies move forward only when the save succeeds; otherwise the
                // next TrackActivation decides from the old record and reports again.
                globalData = helper;
                ActivationRecordList = newActivationTrackingHistoryRecords;
            }
            #endregion

            SMTraceUtility.Info(SeverityLevel.Trace,
                RequestStatusTitle + uploadResult.StatusDescription
            );

            isUploading = false;
        }

        #endregion

        /// <summary>
        /// Constructor, used to initialize parameters;
        /// </summary>
        GlobalData globalData;
        /// <summary>
        /// The carrierKey given here is only a starting value; TrackActivation replaces it on every
        /// call.
        /// </summary>
        public WwanActivationTrackingManager(string carrierKey)
        {
            _carrierKey = carrierKey;
            // If global data is missing, the constructor returns early. httpActionSettings and the
            // server URL stay unset in that case, and TrackActivation sends nothing.
            globalData = ApplicationController.Instance.GetGlobalAppData() as GlobalData;

            #region Parse Global Record
            if (null != globalData)
            {
                // The list form takes priority; the single legacy string is read only when the
                // list is null or empty.
                if (null != globalData.ActivationTracking && globalData.ActivationTracking.Count > 0)
                {
                    // new activation tracking data
                    ActivationRecordList = new ActivationHistoryRecords(globalData.ActivationTracking);
                }
                else
                {
                    // old version's activation tracking data
                    ActivationRecordList = new ActivationHistoryRecords(globalData.LastActivationTrackingData);
                }
            }
            else
            {
                ActivationRecordList = new ActivationHistoryRecords(string.Empty);
                string msg = "Cannot load Global Application Data";
                SMTraceUtility.Trace(SeverityLevel.Fatal, msg);
                return;
            }
            #endregion

            LoadHttpActionSettings(); // load reusable http settings

            // A URL in the application's config file overrides the built-in default setting.
            string url = ConfigurationManager.AppSettings["WWANActivationTrackingURL"];
            if (string.IsNullOrEmpty(url))
            {
                torritixServerUrlString = Settings.Default.WwanActTrackingServerURL;
            }
            else
            {
                torritixServerUrlString = url;
            }
        }
        /// <summary>
        /// If track start uploading, uploading should fail
        /// </summary>
        /// <param name="currentWwanDeviceInfo"></param>
        /// <param name="currentCarrierKey"></param>
        public void TrackActivation(WwanDeviceInfo currentWwanDeviceInfo, string currentCarrierKey)
        {
            // Also returns when the constructor found no global data, because the result could not
            // be saved.
            if (isUploading || null == globalData)
            {
                // one upload at one time
                return; 
            }

            wwanDeviceInfo = currentWwanDeviceInfo; // WWAN information update
            _carrierKey = currentCarrierKey;
            if (null == wwanDeviceInfo)
            {
                SMTraceUtility.Info(SeverityLevel.Warning, "Missing WWAN device info");
                return;
            }

            // With no stored record for the key, the parsed record is empty with type None, so the
            // first call for a key always reports Initial.
            activationTrackingRecord = new ActivationTrackingRecord(
                ActivationRecordList.ContainsKey(_carrierKey) ? ActivationRecordList[_carrierKey]
                : null, _carrierKey);

            bool requireUploading = false;
            nextActivationTrackingRecord = new ActivationTrackingRecord(wwanDeviceInfo, _carrierKey);
            // None leads to Initial. Initial leads to Initial again if an identifier changed, or
            // else to Day45 once 45 days have passed since its upload. Day45 leads to Initial only
            // on an identifier change. Example: an Initial saved 50 days ago with unchanged
            // identifiers gives Day45; after 30 days it gives nothing.
            switch (activationTrackingRecord.MessageType)
            {
                case TrackingMessageType.None:
                    requireUploading = true;
                    nextActivationTrackingRecord.MessageType = TrackingMessageType.Initial;
                    break;

                case TrackingMessageType.Initial:
                    if (RequireInitialActivation())
                    {
                        requireUploading = true;
                        nextActivationTrackingRecord.MessageType = TrackingMessageType.Initial;
                    }
                    else if ((DateTime.Now - activationTrackingRecord.UploadTime) >= TimeSpan45Days)
                    {
                        requireUploading = true;
                        nextActivationTrackingRecord.MessageType = TrackingMessageType.Day45;
                    }
                    break;

                case TrackingMessageType.Day45:
                    if (RequireInitialActivation())
                    {
                        requireUploading = true;
                        nextActivationTrackingRecord.MessageType = TrackingMessageType.Initial;
                    }
                    break;
            }

            // no need to send tracking messages
            if (!requireUploading)
            {
                return;
            }

            CreateUploadData();

            // send WWAN tracking messages
            AsyncHttpUpload upload = new AsyncHttpUpload(httpActionSettings
                , this
                );
            // Set before AsyncUpload, so a ProcessUploadResult call that runs before AsyncUpload
            // returns is not undone by a later assignment.
            isUploading = true;

            // The saved time is when the upload began, and the 45-day span for Day45 is measured
            // from it.
            nextActivationTrackingRecord.UploadTime = DateTime.Now;
            HttpUploadResult result;
            // The out result is not read here; the outcome is handled in ProcessUploadResult
            // through this object.
            upload.AsyncUpload(uploadUri
                , null
                , out result
                );
        }

        /// <summary>
        /// Compares the stored record with the current device, skipping any stored field that is
        /// empty, so an identifier seen for the first time is not a change. Example: stored IMSI
        /// empty and current IMSI set gives false unless another field differs; stored ESN A with
        /// current ESN B gives true.
        /// </summary>
        private bool RequireInitialActivation()
        {
            if (!string.IsNullOrEmpty(activationTrackingRecord.ESN)
                && activationTrackingRecord.ESN != wwanDeviceInfo.ESN)
            {
                // New device
                return true;
            }

            if (!string.IsNullOrEmpty(activationTrackingRecord.ICCID)
                && activationTrackingRecord.ICCID != wwanDeviceInfo.ICCID)
            {
                // GOBI
                return true;
            }

            if (!string.IsNullOrEmpty(activationTrackingRecord.IMSI)
                && activationTrackingRecord.IMSI != wwanDeviceInfo.IMSI)
            {
                // New GSM SIM card
                return true;
            }

            if (!string.IsNullOrEmpty(activationTrackingRecord.MDN) 
                && activationTrackingRecord.MDN != wwanDeviceInfo.MDN)
            {
                // activated with a number
                return true;
            }

            return false;
        }

        // Load reusable settings
        private void LoadHttpActionSettings()
        {
            // Built once per manager and reused for every upload; an unknown enum name in the
            // settings makes Enum.Parse throw from the constructor.
            httpActionSettings = new HttpActionSettings();
            httpActionSettings.ActionMutexName = UploadActionMutexName;

            httpActionSettings.DataBufferSize = Settings.Default.DataBufferSize;
            httpActionSettings.DownloadTimeOutSec = Settings.Default.DownloadTimeOutSec;
            httpActionSettings.InterChangeDataFormat = (InterChangeDataFormat)Enum.Parse(
                typeof(InterChangeDataFormat)
                , Settings.Default.InterChangeDataFormat
                , true
            );
            httpActionSettings.MsgBufferSize = Settings.Default.MsgBufferSize;
            httpActionSettings.requestMethod = (RequestMethod)Enum.Parse(
                typeof(RequestMethod)
                , Settings.Default.WwanActTrackingRequestMethod
                , true
            );
            httpActionSettings.UploadTimeOutSec = Settings.Default.UploadTimeOutSec;
        }

        // Upload data creation
        private string GetLast4PhoneNumDigits(string phoneNum)
        {
            // Example: "0123456789" yields "6789"; null or a three-character value yields an empty
            // string, which AddHttpQuery then skips with its own warning.
            if (string.IsNullOrEmpty(phoneNum) || phoneNum.Length < 4)
            {
                SMTraceUtility.Info(SeverityLevel.Warning, "Invalid Phone Number: "
                    + (string.IsNullOrEmpty(phoneNum) ? string.Empty : phoneNum));
                return string.Empty;
            }
            // all Torritix WWAN cards support 10 digit line numbers, don't worry about area code and country code
            return phoneNum.Substring(phoneNum.Length - 4, 4);
        }

        private void AddHttpQuery(string queryName, string queryValue, StringBuilder buffer)
        {
            // Empty values are logged and left out; the explicit string.Empty calls in
            // CreateUploadData rely on this to log a missing field without adding it.
            if (string.IsNullOrEmpty(queryValue))
            {
                SMTraceUtility.Info(SeverityLevel.Warning, "Missing " + queryName);
                return;
            }

            // Only spaces are escaped. Example: with buffer "action=add", name product and value
            // "A B" append "&product=A%20B".
            string prefix = buffer.Length == 0 ? string.Empty : "&";

            buffer.Append(prefix
                + queryName
                + "=" 
                + queryValue.Replace(" ", "%20")
            );
        }

        /// <summary>
        /// Takes SHA-1 of the input's UTF-16 bytes, giving 20 bytes, and decodes them back as a
        /// 10-character UTF-16 string; CreateUploadData passes the IMEI here.
        /// </summary>
        private string GetPhoneNumberHash(string phoneNum)
        {
            // not sure UTF.Unicode is compatible with other byte format
            byte[] byteData = Encoding.Unicode.GetBytes(phoneNum);
            SHA1 sha1 = new SHA1Managed();

            byte[] results = sha1.ComputeHash(byteData);

            return Encoding.Unicode.GetString(results);
        }

        private void CreateUploadData()
        {
            #region Create HTTP GET
            // Three layouts follow. With an ESN the query gets esn and phone digits; without an
            // ESN and with MCC 310 it gets imei, iccid and phone digits; otherwise it gets
            // randomnumber from the hash. Both non-ESN cases end with mcc and mnc.
            StringBuilder buffer = new StringBuilder(64);
            buffer.Append(ActionQuery);

            // must have model description, without this it is useless
            AddHttpQuery(ProductQueryName, wwanDeviceInfo.Model, buffer);

            // Device firmware version
            AddHttpQuery(FWQueryName, wwanDeviceInfo.Firmware, buffer);

            // Software Version
            AddHttpQuery(SWQueryName, "1.4.0.55 2339bb", buffer);

            // 3 possibilities
            if (!string.IsNullOrEmpty(wwanDeviceInfo.ESN))
            {
                // 1) CDMA device
                AddHttpQuery(ESNQueryName, wwanDeviceInfo.ESN, buffer);
                // Only the last four digits of the MDN are sent.
                AddHttpQuery(PhoneNumQueryName, GetLast4PhoneNumDigits(wwanDeviceInfo.MDN), buffer);
            }
            else
            {
                // Plain string comparison; a null or other MCC falls into the outside-US branch.
                if (US_MCC_Code == wwanDeviceInfo.MCC)
                {
                    // 2) GSM device with tracking USA GSM subscriber
                    if (!string.IsNullOrEmpty(wwanDeviceInfo.IMEI))
                    {
                        // compliant to PII regulation
                        AddHttpQuery(IMEIQueryName, wwanDeviceInfo.IMEI, buffer);
                    }
                    else
                    {
                        AddHttpQuery(IMEIQueryName, string.Empty, buffer);
                    }

                    if (!string.IsNullOrEmpty(wwanDeviceInfo.ICCID))
                    {
                        // compliant to PII regulation
                        AddHttpQuery(ICCIDQueryName, wwanDeviceInfo.ICCID, buffer);
                    }
                    else
                    {
                        AddHttpQuery(ICCIDQueryName, string.Empty, buffer);
                    }

                    AddHttpQuery(PhoneNumQueryName, GetLast4PhoneNumDigits(wwanDeviceInfo.MDN), buffer);
                }
                else
                {
                    // 3) Outside US market
                    if (!string.IsNullOrEmpty(wwanDeviceInfo.IMEI))
                    {
                        // compliant to PII regulation
                        AddHttpQuery(RandomNumQueryName,
                            GetPhoneNumberHash(wwanDeviceInfo.IMEI),
                            buffer);
                    }
                    else
                    {
                        AddHttpQuery(RandomNumQueryName, string.Empty, buffer);
                    }
                }

                // make sure we can trace things back hq
                if (!string.IsNullOrEmpty(wwanDeviceInfo.MCC))
                {
                    AddHttpQuery(MCCQueryName, wwanDeviceInfo.MCC, buffer);
                }
                else
                {
                    AddHttpQuery(MCCQueryName, string.Empty, buffer);
                }

                if (!string.IsNullOrEmpty(wwanDeviceInfo.MNC))
                {
                    AddHttpQuery(MNCQueryName, wwanDeviceInfo.MNC, buffer);
                }
                else
                {
                    AddHttpQuery(MNCQueryName, string.Empty, buffer);
                }
            }
            #endregion

            // Keeps the scheme, host and path of the configured URL and replaces its query with
            // the built string.
            UriBuilder ub = new UriBuilder(torritixServerUrlString);
            ub.Query = buffer.ToString();
            uploadUri = ub.Uri;

            // The full request URL is traced before the upload starts.
            SMTraceUtility.Info(SeverityLevel.Warning,
                "WWAN Activation Tracking Submission:" + Environment.NewLine +
                uploadUri.ToString());
        }
    }
}
