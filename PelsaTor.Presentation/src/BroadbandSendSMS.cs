namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using PelsaTor.Common;

    /// <summary>
    /// Request to send an SMS message.
    /// </summary>
    [XmlRoot("smssend")]
    [SMGenerator(ClassMethods = ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Serializable]
    public class BroadbandSendSMS : ParamClass
    {
        // These were already in the message. We are adding send mode, priority and
        // validity period.
        [XmlElement("destinationmdn")]
        public List<string> DestinationMDNs;

        /// <summary>
        /// There is a single sender, unlike the repeated destinationmdn elements above, each of
        /// which becomes one entry in DestinationMDNs.
        /// </summary>
        [XmlElement("sourcemdn")]
        public string SourceMDN;

        /// <summary>
        /// The serializer escapes characters such as &lt; and &amp;, so callers pass the raw
        /// message text.
        /// </summary>
        [XmlElement("text")]
        public string Text;

        // Different set of params added for 3.0
        [XmlElement("sendpriority")]
        public SMSSendPriority Proirity;

        [XmlElement("validityperiod")]
        public ValidityPeriod ValidityPeriod;
    }
}
