using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// The diagnostics file: the groups of diagnostic tests the UI offers.
    /// </summary>
    [XmlRoot("Diagnostics")]
    public class Diagnostics
    {
        public List<DiagnosticGroup> DiagnosticGroups = new List<DiagnosticGroup>();

        /// <summary>
        /// Reads the file; a relative path is taken from the application's folder. Returns null
        /// when the file is missing or cannot be read.
        /// </summary>
        public static Diagnostics Deserialize(string xmlPath)
        {
            try
            {
                string path = Path.IsPathRooted(xmlPath) ? xmlPath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xmlPath);
                if (!File.Exists(path))
                {
                    SMTraceUtility.Info(0, "Diagnostics file not found: " + path);
                    return null;
                }
                using (FileStream stream = File.OpenRead(path))
                {
                    return (Diagnostics)new XmlSerializer(typeof(Diagnostics)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(0, SMTraceUtility.FormatException(ex));
                return null;
            }
        }
    }
}
