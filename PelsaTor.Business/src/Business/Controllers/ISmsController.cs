/*
 * Contract for an SMS service. Callers read the message list, delete messages or whole
 * conversations, send, and mark messages read or set their status. Events announce deletions,
 * updates, completed sends, new arrivals, unread messages and initialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public interface ISmsController
    {
        event GenericEventHandler<List<SmsMessage>> SmsDeleted;
        event Action<List<SmsController.UpdateSMSWrapper>> SmsUpdated;

        event GenericEventHandler<BroadbandSendSMSResponse> SmsSent;
        event GenericEventHandler<List<SmsMessage>> NewMessageReceived;
        event EventHandler HaveUnreadMessages;

        event EventHandler Initialized;

        List<SmsMessage> Messages
        {
            get;
        }

        bool IsSmsWorking { get;}

        /// <summary>
        /// DeleteSms and SetSmsAsRead report success as a boolean, while the conversation and list
        /// variants return nothing.
        /// </summary>
        bool DeleteSms(SmsMessage sms);
        void DeleteConversation(Collection<SmsMessage> list);

        void SendSms(List<String> recipiants, String text, SMSSendPriority priority, String source, GenericEventHandler<BroadbandSendSMSResponse> onFinished, object owner, int multiSegmentCount);
        bool SetSmsAsRead(ISMSMessage sms);
        void SetSmsListAsRead(Collection<ISMSMessage> smsList);
        bool SetSmsStatus(ISMSMessage sms, SMSMessageStatus status);
    }
}
