namespace PelsaTor.SharedUI.WPF.Notifications
{
    using System;
    using System.Collections.Generic;

    using System.IO;
    using System.Drawing;
    using System.Drawing.Imaging;

    using System.Xml;
    using System.Windows.Forms;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using PelsaTor.Common;

    using hpCasl;

    /// <summary>
    /// CaslToaster::Window Notification mechanism.
    /// </summary>
    public class CaslToaster
    {
        /// <summary>
        /// Thread-safe lazy-initialize
        /// </summary>
        private static CaslToaster _instance = null;
        /// <summary>
        /// Taken only when the singleton may still need to be created.
        /// </summary>
        private static object _locker = new object();

        /// <summary>
        /// Folder of the running executable, used to locate the default icon.
        /// </summary>
        private static string _applicationDefaultIconFullPath = null;

        /// <summary>
        /// Gets full path of ApplicationDefaultIcon
        /// </summary>
        private static string ApplicationDefaultIconFullPath
        {
            // The folder is queried again when it is unset or no longer exists. If the query
            // throws, the error is traced and the old value is kept.
            get
            {
                // init
                if (_applicationDefaultIconFullPath == null || !Directory.Exists(_applicationDefaultIconFullPath))
                {
                    // query full path if given string is invalid
                    try
                    {
                        // Only the folder of the running executable is kept. The icon name is
                        // added below.
                        string applicationRunningExePath = Application.ExecutablePath;
                        _applicationDefaultIconFullPath = Path.GetDirectoryName(applicationRunningExePath);
                    }
                    catch (System.Exception ex)
                    {
                        SMTraceUtility.Trace(TraceLevel.Fatal, string.Format("Error Getting running folder for Help file: {0}", SMTraceUtility.FormatException(ex)));
                    }
                }

                // Full string to icon name
                return string.Format("{0}\\Resources\\default.ico", _applicationDefaultIconFullPath);
            }
        }
        
        /// <summary>
        /// Gets the normal singleton service instance.
        /// </summary>
        public static CaslToaster Singleton
        {
            get
            {
                // The unlocked check avoids the lock once the instance exists. The second check
                // stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    // Create it if it doesn't yet exist.
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            // The constructor is public, so instances can still be made outside
                            // this property.
                            _instance = new CaslToaster();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// This dictionary stores top index of available Id stored in Toaster class.
        /// </summary>
        private Dictionary<uint, uint> _cache = new Dictionary<uint, uint>();

        /// <summary>
        /// Initializes a new instance of the CaslToaster class.
        /// </summary>
        public CaslToaster()
        {
            try
            {
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TraceLevel.Fatal, string.Format("ChpCaslToaster failed to initialized: {0}", SMTraceUtility.FormatException(ex)));
            }
        }

        /// <summary>
        /// Shows a toaster notification to the user.
        /// </summary>
        /// <param name="notificationId">Notification instance</param>
        /// <param name="title">Titile of the notification</param>
        /// <param name="text">The text to be inform to the user</param>
        /// <param name="icon">Toaster icon</param>
        /// <returns>Return true if display sucessfully, otherwise return false</returns>
        public bool DispatchToaster(uint notificationId, string title, string text, ImageSource icon)
        {
            // Call CAwC to show it
            try
            {
                // A null or empty title is replaced by a fixed default.
                if (string.IsNullOrEmpty(title)) title = "Contoso Connect";

                // we have to ensure proper format for title and text
                XmlDocument xmlToaster = new XmlDocument();

                // You must call the CreateElement factory compared with create a new XmlElement
                XmlElement xmlToasterElmTitle = xmlToaster.CreateElement("TempNode");
                // Setting InnerText and reading InnerXml back escapes markup characters. For
                // example, "a<b" becomes "a&lt;b", so the title cannot break the document built
                // below.
                xmlToasterElmTitle.InnerText = title;

                // set inner text only if xml is with tag control such that we could keep the track of them
                XmlElement xmlToasterElmText = xmlToaster.CreateElement("TempNode");
                // The body text gets the same escaping.
                xmlToasterElmText.InnerText = text;

                // event encapsulation
                string initialXmlStrig =
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                    "<SendWindowNotificationInput xmlns=\"schemas-hp-com.casl\">" +
                    "<Input>" +
                    "<Data>" +
                    "<Title>" + xmlToasterElmTitle.InnerXml + "</Title>" +
                    "<Text>" + xmlToasterElmText.InnerXml + "</Text>" +
                    "<Icon>" + ApplicationDefaultIconFullPath + "</Icon>" +
                    "</Data>" +
                    "</Input>" +
                    "</SendWindowNotificationInput>";

                // Parsing checks that the assembled document is well formed. A malformed one
                // throws into the catch below.
                xmlToaster.LoadXml(initialXmlStrig);

                // Logs the escaped form of the text, not the raw input.
                SMTraceUtility.Info(SMTraceUtility.Toaster, string.Format("[TOASTER] : Request CaslToaster to show '{0}'", xmlToasterElmText.InnerXml));

                // Toast on expirable
                uint prevNotificationId = 0;
                if (_cache.ContainsKey(notificationId)) prevNotificationId = _cache[notificationId];
                // The raw title and text are passed here, not the escaped forms. The id is passed
                // by reference, so the call may change it.
                Notification.PopUp(ref notificationId, ApplicationDefaultIconFullPath, title, text, null, null);
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Converts a GDI bitmap to a WPF bitmap image.
        /// </summary>
        /// <param name="bmp">Bitmap to convert</param>
        /// <returns>The converted image, or null on failure</returns>
        BitmapImage ConvertFromBitmapToBitmapImage(Bitmap bmp)
        {
            // Stays null for a null bitmap or when any step below throws.
            BitmapImage bmpImg = null;

            if (bmp != null)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    // Goes through PNG in memory because BitmapImage reads encoded image data from
                    // a stream, not from a GDI bitmap.
                    bmp.Save(ms, ImageFormat.Png);
                    bmpImg = new BitmapImage();
                    bmpImg.BeginInit();
                    // The bytes are copied into a new stream that starts at position zero. The
                    // first stream is left at its end after Save.
                    bmpImg.StreamSource = new MemoryStream(ms.ToArray());
                    bmpImg.EndInit();
                }
                catch
                {
                }
            }

            return bmpImg;
        }
    }
}
