/*
 * Reports a log status as a numeric StatusType and free-text Details under the logstatus element;
 * a new instance starts with StatusType 0 and Details null.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using PelsaTor.Common;

    /// <summary>
    /// Log status.
    /// </summary>
    [XmlRoot("logstatus")]
    [SMGenerator(ClassMethods = ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Serializable]
    public class LogStatus : ParamClass
    {
        #region Public Data Members

        [XmlElement("statustype")]
        public Int32 StatusType = 0;
        [XmlElement("details")]
        public String Details = null;

        #endregion
    }

}
