/*
 * Message direction, numbered from 1, so zero matches neither value.
 */
namespace PelsaTor.Business.Controllers
{
    public enum SmsMessageType
    {
        Incoming = 1,
        Outgoing = 2
    }
}
