/*
 * Root of the SMLog XML: each record element becomes one SmsMessage, while OperationResult is not
 * serialized and defaults to Success.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PelsaTor.Business.Controllers
{
    [XmlRoot("SMLog")]
    public class SmsMessageList
    {
        [XmlElement("record")]
        public List<SmsMessage> Messages = new List<SmsMessage>();

        [XmlIgnore]
        public OperationResults OperationResult = OperationResults.Success;
    }
}
