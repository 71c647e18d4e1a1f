using System.Collections.Generic;
using System.IO;
using PelsaTor.BusinessObjects;
using PelsaTor.DataAccessLayer;
using PelsaTor.ServiceStandIn;
using Xunit;

namespace PelsaTor.Tests
{
    public class SmsStoreTests
    {
        [Fact]
        public void MessageWrittenToTheStoreIsReadBack()
        {
            string path = SmsStore.Create(Path.Combine(Path.GetTempPath(), "sms-" + Path.GetRandomFileName() + ".db"));
            SMSDataStoreController store = DataStoreController.SmsDataStoreController(path);
            Assert.Equal("1.0", store.Version);

            int id = store.AddSmsMessage(new SmsDbMessage
            {
                MessageType = SmsMessageType.Outgoing, MessageStatus = SmsMessageStatus.Sent, Folder = SmsMessageFolder.Sent,
                Priority = SMSSendPriority.Normal, Text = "It's here", SourceMDN = "5551234",
                DestinationMDNs = new List<string> { "5559876" }
            });

            SmsDbMessage read = store.ReadSmsMessage(id);
            Assert.Equal("It's here", read.Text);
            Assert.Equal(SmsMessageStatus.Sent, read.MessageStatus);
            Assert.Equal(new List<string> { "5559876" }, read.DestinationMDNs);

            store.SetSmsMessageStatus(new List<int> { id }, SmsMessageStatus.Read);
            Assert.Single(store.ReadSmsMessagesByStatus(SmsMessageStatus.Read));
            store.DeleteSmsMessage(id);
            Assert.Equal(0, store.Count);
        }
    }
}
