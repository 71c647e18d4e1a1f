/*
 * Round-trips one outgoing SMS through the SMS data store controller. The test gets the database
 * path from the shared service state, creating the file in the temp folder if none is set yet,
 * then opens the controller on that path. It adds, reads, re-marks and deletes one message, then
 * checks that the count matches the one taken before the add.
 */
using System.Collections.Generic;
using System.IO;
using PelsaTor.BusinessObjects;
using PelsaTor.DataAccessLayer;
using PelsaTor.ServiceStandIn;
using Xunit;

namespace PelsaTor.Tests
{
    // The store's controller is one per process: it reads the stand-in's SMS database, as the business layer does.
    [Collection("service")]
    public class SmsStoreTests
    {
        [Fact]
        public void MessageWrittenToTheStoreIsReadBack()
        {
            ServiceState state = Service.Host.State;
            string path;
            // Locking the shared state means the database is created only once and its path is
            // stored on the state, so later runs open the same file.
            lock (state)
                path = state.SmsDatabase ?? (state.SmsDatabase = SmsStore.Create(Path.Combine(Path.GetTempPath(), "sms-" + Path.GetRandomFileName() + ".db")));
            SMSDataStoreController store = DataStoreController.SmsDataStoreController(path);
            Assert.Equal("1.0", store.Version);
            // The count is taken first because the shared database may already hold messages from
            // earlier runs.
            int before = store.Count;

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
            Assert.Contains(store.ReadSmsMessagesByStatus(SmsMessageStatus.Read), m => m.MessageId == id);
            store.DeleteSmsMessage(id);
            Assert.Equal(before, store.Count);
        }
    }
}
