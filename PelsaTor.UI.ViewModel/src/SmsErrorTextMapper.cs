/*
 * Builds the error text for an SMS list error code by joining localized resource strings with
 * newlines; the two length errors insert the provider's maximum message length into the
 * multi-segment text.
 */
using System.Text;
using PelsaTor.Resources;

namespace PelsaTor.UI.ViewModel
{
    public static class SmsErrorTextMapper
    {
        public static string GetErrorTextByCode(PelsaTor.UI.Models.SmsListManagerErrorCode code)
        {
            var sb = new StringBuilder();
            switch (code)
            {
                case Models.SmsListManagerErrorCode.LargeContentInGsm:
                    sb.Append(string.Format(SR_VM.GetString("SMS_MultiSegmentConsist"), Models.SMSListManager.Instance.MaxMessageLengthByProvider));
                    sb.Append("\n");
                    sb.Append(SR_VM.GetString("SMS_Common"));
                    break;
                case Models.SmsListManagerErrorCode.LargeContentInUnicode:
                    // Unicode length errors put the Unicode notice first, then the same length
                    // line and common footer as the GSM case.
                    sb.Append(SR_VM.GetString("SMS_UnicodeConsist"));
                    sb.Append("\n");
                    sb.Append(string.Format(SR_VM.GetString("SMS_MultiSegmentConsist"), Models.SMSListManager.Instance.MaxMessageLengthByProvider));
                    sb.Append("\n");
                    sb.Append(SR_VM.GetString("SMS_Common"));
                    break;
                case Models.SmsListManagerErrorCode.UnicodeInFridy:
                    sb.Append(SR_VM.GetString("SMS_UnicodeConsist"));
                    sb.Append("\n");
                    sb.Append(SR_VM.GetString("SMS_Common"));
                    break;
            }

            // Codes without a case yield an empty string.
            return sb.ToString();
        }
    }
}
