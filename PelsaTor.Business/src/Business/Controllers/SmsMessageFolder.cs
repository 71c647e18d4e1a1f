/*
 * SMS storage folders, numbered from 1, so zero matches no folder.
 */
namespace PelsaTor.Business.Controllers
{
    public enum SmsMessageFolder
    {
        Inbox = 1,
        Outbox = 2,
        Sent = 3,
        Draft = 4
    }
}
