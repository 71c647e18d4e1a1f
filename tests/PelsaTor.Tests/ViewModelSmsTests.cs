/*
 * Tests the SMS text counting of SMSTextInfo and the conversation grouping of SMSListManager. A
 * fake ISmsController stands in for the business layer: its Receive and Delete change an in-memory
 * list and then raise NewMessageReceived or SmsDeleted, which is how the manager learns of
 * changes. Every other member of the fake either ignores subscriptions or throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.UI.Models;
using Xunit;

namespace PelsaTor.Tests
{
    // The rules of the SMS models of PelsaTor.UI.Models that run without WPF (Mono has none): the
    // character counting of a text about to be sent, and the grouping of messages into
    // conversations. The view models of PelsaTor.UI.ViewModel (the activation wizard's pages, the
    // SIM dialogs, ...) hold Window-typed members and cannot be loaded where WPF is absent.
    public class ViewModelSmsTests
    {
        [Fact]
        public void GsmTextCountsExtensionCharactersTwiceAndUnicodeLowersTheLimit()
        {
            // "Price: 5€ [x]" is 13 characters, all in the GSM tables; €, [ and ] are extension
            // characters that count twice, so the length is 13 + 3 = 16 and the plain 160 limit
            // stays.
            var info = new SMSTextInfo();
            info.Update("Price: 5€ [x]");
            Assert.False(info.IsUnicode);
            Assert.Equal(13 + 3, info.TextLength);
            Assert.Equal(160, info.MaxSymbolCount);

            // Cyrillic letters are in no GSM table, so the text switches to Unicode: each of the 6
            // letters counts once and the limit drops to 70.
            info.Update("Привет");
            Assert.True(info.IsUnicode);
            Assert.Equal(6, info.TextLength);
            Assert.Equal(70, info.MaxSymbolCount);

            // 161 characters are one more than fit in a single segment, so the multi-segment
            // values are the ones checked: a per-segment limit of 152 and a length of 161.
            info.Update(new string('a', 161));
            Assert.Equal(152, info.MaxSymbolCountForMultiSegment);
            Assert.Equal(161, info.TextLengthMultiSegment);
        }

        [Fact]
        public void NationalCharactersPickTheShiftTableThatHoldsThem()
        {
            var info = new SMSTextInfo();
            // ı, ş and ğ are in the Turkish locking shift table, so that coding is chosen. All 3
            // letters count as locking-shift characters, and the limit falls from 160 to 155.
            info.Update("ışğ");
            Assert.Equal(SMSDataCodingCombinations.SMSDataCodingCombinationsEnum.SmsLockingShiftTurkishDefaultExtensionDcc, info.CurentDcc);
            Assert.Equal(3, info.CountLockingShift);
            Assert.Equal(155, info.MaxSymbolCount);

            // Only ó needs the Spanish single shift table; it counts twice, so the 5 letters give
            // a length of 6.
            info.Update("Adiós");
            Assert.Equal(SMSDataCodingCombinations.SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftSpanishDcc, info.CurentDcc);
            Assert.Equal(1, info.CountSingleShift);
            Assert.Equal(6, info.TextLength);
        }

        [Fact]
        public void MessagesToAndFromOneNumberFormOneConversation()
        {
            var sms = new FakeSmsController();
            // The manager is built before any Receive call, because the fake raises its events
            // without a null check.
            var manager = new SMSListManager(sms);
            // "+1 555-0100" and "+15550100" are expected to form one conversation named
            // "+15550100", and "5550199" forms a second one. The hours 10, 11 and 9 give the
            // messages their order.
            sms.Receive(Incoming(1, "+1 555-0100", 10, SmsMessageStatus.Unread), Outgoing(2, "+15550100", 11), Incoming(3, "5550199", 9, SmsMessageStatus.Read));

            ObservableCollection<SmsMessageGroup> groups = manager.GetGroupedSentReceivedSmsMessages();
            Assert.Equal(new[] { "+15550100", "5550199" }, groups.Select(group => group.GroupName));
            // In ascending order, message 1 (10:00) comes before message 2 (11:00).
            Assert.Equal(new[] { 1, 2 }, groups[0].GetLastSmsMessages(System.Windows.Forms.SortOrder.Ascending, 10).Select(message => message.MessageID));
            Assert.True(groups[0].IsUnreadSmsExist);
            // Only message 1 is unread; message 3 is already Read.
            Assert.Equal(1, manager.UnreadSmsCount);

            bool emptied = false;
            groups[0].DeleteAllMessagesComplited += () => emptied = true;
            // ToList copies the selection into a separate list, so Delete can remove those
            // messages from Messages while it is no longer being enumerated. Removing messages 1
            // and 2 empties the first conversation.
            sms.Delete(sms.Messages.Where(message => message.MessageID != 3).ToList());
            Assert.True(emptied);
            Assert.Single(manager.GetGroupedSentReceivedSmsMessages());
            // With message 1 gone, the unread count drops to 0, and only the conversation of
            // 5550199 remains.
            Assert.Equal(0, manager.UnreadSmsCount);
        }

        [Fact]
        public void RecipientsAndErrorsAreResolvedFromTheTypedText()
        {
            var manager = new SMSListManager(new FakeSmsController());
            string name, destination;
            // Spaces, brackets and dashes are dropped, so only the digits 5550100 are left as the
            // destination.
            manager.GetNameAndDestination(" (555) 010-0 ", out name, out destination);
            Assert.Equal("5550100", destination);
            // Text with no digits is treated as a name, so the destination is empty.
            manager.GetNameAndDestination("Anna", out name, out destination);
            Assert.Equal(string.Empty, destination);
            Assert.True(manager.IsEmail("anna@example.org"));
            Assert.Equal(SmsListManagerErrorCode.UnicodeInFridy, manager.GetErrorDescriptionCode(true, false, true, 5));
            // Of the two calls, only the first argument differs, and it alone turns the result
            // from UnicodeInFridy into NoError.
            Assert.Equal(SmsListManagerErrorCode.NoError, manager.GetErrorDescriptionCode(false, false, true, 5));
        }

        /// <summary>
        /// All helper messages fall on the same day, so the hour alone sets their order. Incoming
        /// stores the number as the sender.
        /// </summary>
        private static SmsMessage Incoming(int id, string from, int hour, SmsMessageStatus status)
        {
            return new SmsMessage { MessageID = id, MessageType = SmsMessageType.Incoming, MessageStatus = status, Folder = SmsMessageFolder.Inbox, SourceMDN = from, LocalTimestamp = new DateTime(2020, 1, 1, hour, 0, 0), Text = "in" };
        }

        /// <summary>
        /// Outgoing stores the number as the only destination, so a conversation can also be
        /// matched on that side.
        /// </summary>
        private static SmsMessage Outgoing(int id, string to, int hour)
        {
            return new SmsMessage { MessageID = id, MessageType = SmsMessageType.Outgoing, MessageStatus = SmsMessageStatus.Sent, Folder = SmsMessageFolder.Sent, DestinationMDNs = new List<string> { to }, LocalTimestamp = new DateTime(2020, 1, 1, hour, 0, 0), Text = "out" };
        }

        /// <summary>
        /// Events the manager must not depend on have empty add and remove accessors, so
        /// subscribing to them does nothing. The send and status operations throw, so any test path
        /// that reaches them fails.
        /// </summary>
        private class FakeSmsController : ISmsController
        {
            public event GenericEventHandler<List<SmsMessage>> SmsDeleted;
            public event System.Action<List<SmsController.UpdateSMSWrapper>> SmsUpdated { add { } remove { } }
            public event GenericEventHandler<BroadbandSendSMSResponse> SmsSent { add { } remove { } }
            public event GenericEventHandler<List<SmsMessage>> NewMessageReceived;
            public event EventHandler HaveUnreadMessages { add { } remove { } }
            public event EventHandler Initialized { add { } remove { } }

            public List<SmsMessage> Messages { get; } = new List<SmsMessage>();
            public bool IsSmsWorking { get { return true; } }

            public void Receive(params SmsMessage[] messages)
            {
                Messages.AddRange(messages);
                NewMessageReceived(this, new GenericEventArgs<List<SmsMessage>>(messages.ToList()));
            }

            public void Delete(List<SmsMessage> messages)
            {
                // RemoveAll tests each stored message with List.Contains on the given list; the
                // test passes the same instances it received.
                Messages.RemoveAll(messages.Contains);
                SmsDeleted(this, new GenericEventArgs<List<SmsMessage>>(messages));
            }

            public bool DeleteSms(SmsMessage sms) { throw new NotSupportedException(); }
            public void DeleteConversation(Collection<SmsMessage> list) { throw new NotSupportedException(); }
            public void SendSms(List<string> recipiants, string text, SMSSendPriority priority, string source, GenericEventHandler<BroadbandSendSMSResponse> onFinished, object owner, int multiSegmentCount) { throw new NotSupportedException(); }
            public bool SetSmsAsRead(ISMSMessage sms) { throw new NotSupportedException(); }
            public void SetSmsListAsRead(Collection<ISMSMessage> smsList) { throw new NotSupportedException(); }
            public bool SetSmsStatus(ISMSMessage sms, SMSMessageStatus status) { throw new NotSupportedException(); }
        }
    }
}
