/*
 * Sends a request to the device controller and reduces the reply to a pass or fail status. The
 * first overload builds the message from a parameter object and an action, then hands it to the
 * second. That overload submits the message and returns Fail unless a controller is present and
 * the returned message carries a Result whose value is "OK". Otherwise the controller's own status
 * is passed through.
 */
namespace PelsaTor.WwanDiagnostics
{
    using Presentation;
    using PelsaTor.Common;

    using Business.Controllers;

    public class PPCCommunicator
    {
        public PPCCommunicator()
        { }

        public static CommandStatus SendToBackEndAndGetResponse(out SMApplicationMessage message,
            ParamClass pm,
            ProfileAction action, ref WwanDeviceController dc)
        {
            message = SMApplicationMessage.GenerateApplicationRequest(pm, action);
            return SendToBackEndAndGetResponse(ref message, ref dc);
        }

        //Used when there is need to change property values of message.
        public static CommandStatus
            SendToBackEndAndGetResponse(ref SMApplicationMessage message, ref WwanDeviceController dc)
        {
            if (dc == null)
            {
                SMTraceUtility.Trace(SMTraceLevel.Error, "WwanDeviceController is null");

                return CommandStatus.Fail;
            }
            // The message is passed by ref, so the controller may replace it, and it is checked
            // again after the call.
            CommandStatus retVal = dc.SubmitCommand(ref message);
            if (message == null)
            {
                SMTraceUtility.Info(SMTraceLevel.Assert, "Within SendToBackEndAndGetResponse, message is null, return Fail");
                return CommandStatus.Fail;
            }
            if (message.Result == null)
            {
                SMTraceUtility.Info(SMTraceLevel.Assert, "Within SendToBackEndAndGetResponse, message.Result is null.");
                return CommandStatus.Fail;
            }
            // Any result text other than exactly "OK" (case-sensitive) counts as failure, even
            // when SubmitCommand itself reported success.
            if (message.Result.value != "OK")
            {
                SMTraceUtility.Info(SMTraceLevel.Assert, "Within SendToBackEndAndGetResponse, message.Result is not OK.");
                return CommandStatus.Fail;
            }
            return retVal;
        }
    }
}
