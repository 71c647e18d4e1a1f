/*
 * Shows a localized message box for one or more error ids and returns the button the user chose.
 * The public Show overloads all funnel into Show(MessageBoxButtons, Errors[], object[]), which
 * first looks up the severity of the first id in the embedded ErrorManager.xml, then joins the
 * translated text of all ids through SR and formats it with the optional arguments. The severity
 * picks both the caption key and the icon. The resource stream is cached in a static field and
 * rewound on later lookups, and an owner form set through Owner parents the message box.
 */
namespace PelsaTor.WwanDiagnostics
{
    using System;
    using System.IO;
    using System.Resources;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using Errors = Global.Errors;
    using PelsaTor.Common;

    /// <summary>
    /// Shows error messages looked up by error ID.
    /// </summary>
    public static class ErrorManager
    {
        #region Internal Enum
        /// <summary>
        /// Severity read from the ErrorType attribute of ErrorManager.xml; zero, which no member
        /// has, means the id was not found.
        /// </summary>
        enum ErrorType
        {
            Error = 1,
            Warning = 2,
            Info = 4,
            Question = 8
        };
        #endregion

        #region Fields
        /// <summary>
        /// Opened once from the assembly manifest and kept for the life of the process; later
        /// lookups rewind it instead of reopening it.
        /// </summary>
        static Stream ErrorTypeListStream = null;
        
        /// <summary>
        /// While null, message boxes are shown without an owner.
        /// </summary>
        static Form owner;
        #endregion

        #region Property
        public static Form Owner
        {
            set { owner = value; }
        }
        #endregion

        #region Static Methodss
        /// <summary>
        /// Returns the DialogResult as an int, -1 when the first id has no severity entry, and -999
        /// when any exception is thrown, such as an unparsable ErrorType value or format arguments
        /// that do not fit the text.
        /// </summary>
        public static int Show(MessageBoxButtons Buttons, Errors[] ErrorIDs, params object[] obj)
        {
            int result = -1;
            try
            {
                //Get error type
                string ErrorID;
                ErrorType eType;
                GetErrorIdAndType(ErrorIDs, out ErrorID, out eType);

                //error id was not found so exit early
                if (eType == 0)
                {
                    SMTraceUtility.Info((int)Trace.Warning,
                        "Unable to find error type list entry for ID: " + ErrorID);
                    return -1;
                }

                //get raw message
                string strRawMessage = GetRawMessage(ErrorIDs);
                if (owner == null)
                {
                    // The caption key is built from the severity name, so Warning reads
                    // Global_Dialog_WarningCaption; Error and Warning get their own icons, while
                    // Info and Question both get the information icon.
                    result = (int)MessageBox.Show(
                        (obj != null ? string.Format(strRawMessage, obj) : strRawMessage), SR.GetString("Global_Dialog_" + eType + "Caption"),
                        Buttons, (eType == ErrorType.Error ? MessageBoxIcon.Error : (eType == ErrorType.Warning ? MessageBoxIcon.Warning : MessageBoxIcon.Information)));
                }
                else
                {
                    result = (int)MessageBox.Show(owner, 
                        (obj != null ? string.Format(strRawMessage, obj) : strRawMessage), SR.GetString("Global_Dialog_" + eType + "Caption"),
                        Buttons, (eType == ErrorType.Error ? MessageBoxIcon.Error : (eType == ErrorType.Warning ? MessageBoxIcon.Warning : MessageBoxIcon.Information)));
                }
            }
            catch (Exception ex)
            {
                result = -999;
                SMTraceUtility.Trace((int)Trace.Error, ex);
            }

            return result;
        }

        /// <summary>
        /// Each id is translated through Global.ToString and SR.GetString and the texts are joined
        /// with single spaces, so ids translating to A and B give A B; an empty array yields null.
        /// </summary>
        static string GetRawMessage(Errors[] ErrorIDs)
        {
            // Single ID, direct string translation, otherwise all strings are combined
            string result = null;
            foreach (var vError in ErrorIDs)
            {
                string vDelimiter = (string.IsNullOrEmpty(result))?string.Empty:" ";
                result += vDelimiter + SR.GetString(Global.ToString(vError));
            }
            return result;
        }

        /// <summary>
        /// Returns the text Show would display for a single id without showing anything; a null
        /// argument array returns the text unformatted.
        /// </summary>
        public static string GetMessageText(Errors enumErrorID, params object[] obj)
        {
            string strRst = string.Empty;
            string strRawMessage = GetRawMessage(new Errors[]{ enumErrorID });
            if (obj != null)
            {   
                 strRst = string.Format(strRawMessage, obj);
            }
            else
            {
                strRst = strRawMessage;
            }


            return strRst;
        }
     
        
        static void GetErrorIdAndType(Errors[] ErrorIDs, out string ErrorID, out ErrorType eType)
        {
            // An empty array is rejected here, before the resource stream is opened.
            if (ErrorIDs.Length == 0) throw new ArgumentNullException("ErrorIDs has to have at least one reference Key.");

            //load the error type list
            if (ErrorTypeListStream == null)
            {
                System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
                ErrorTypeListStream = a.GetManifestResourceStream("PelsaTor.WwanDiagnostics.Resources.ErrorManager.xml");
                if (ErrorTypeListStream == null )
                    throw new ApplicationException("Exception: ErrorManager.xml can not be la");
            }
            else
            {
                // The XmlReader below reads the shared stream forward, so it must be rewound
                // before every lookup after the first.
                ErrorTypeListStream.Seek(0, SeekOrigin.Begin);
            }
            //get error type for error
            ErrorID = Global.ToString(ErrorIDs[0]); // 1st ID is the identifier
            eType = 0;// default

            using (XmlReader xmlErrorType = XmlReader.Create(ErrorTypeListStream))
            {
                while (xmlErrorType.Read())
                {
                    // Each node is checked for a Key attribute equal to the first id's key; the
                    // first match wins and the rest of the file is not read.
                    if(xmlErrorType["Key"] == ErrorID)
                    {
                        // Enum.Parse accepts a member name or its number and throws if the
                        // attribute is missing or unknown, which Show catches.
                        eType = (ErrorType)Enum.Parse(typeof(ErrorType), xmlErrorType["ErrorType"]);
                        break;
                    }
                }
            } // end of using

        }
        #endregion Static

        #region Public Methods
        /// <summary>
        /// These overloads default to an OK button and wrap single ids in an array.
        /// </summary>
        public static int Show(params Errors[] ErrorIDs)
        {
            return Show(MessageBoxButtons.OK, ErrorIDs);
        }
        public static int Show(Errors[] ErrorIDs, params object[] obj)
        {
            return Show(MessageBoxButtons.OK, ErrorIDs, obj);
        }
        public static int Show(MessageBoxButtons Buttons, Errors ErrorID)
        {
            return Show(Buttons, new Errors[] { ErrorID });
        }
        public static int Show(MessageBoxButtons Buttons, Errors ErrorID, params object[] obj)
        {
            return Show(Buttons, new Errors[] { ErrorID }, obj);
        }
        public static int Show(Errors ErrorID)
        {
            // Passing null as the argument array makes Show use the raw text without
            // string.Format.
            return Show(MessageBoxButtons.OK, new Errors[] { ErrorID }, null);
        }
        public static int Show(Errors ErrorID, params object[] obj)
        {
            return Show(MessageBoxButtons.OK, new Errors[] { ErrorID }, obj);
        }


        
        #endregion Public Methods
    }
}
