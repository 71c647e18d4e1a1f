/*
 * Flag codes for SMS content problems, where each alias shares the numeric value of an earlier
 * member.
 */
using System;

namespace PelsaTor.UI.Models
{
    [Flags]
    public enum SmsListManagerErrorCode
    {
        None,
        SmsUnicodeConsist,
        SmsMultiSegmentConsist,
        /// <summary>
        /// Value 3 equals SmsUnicodeConsist | SmsMultiSegmentConsist (1 | 2).
        /// </summary>
        SmsUnicodeAndMultiSegmentConsist,
        NoError = None, UnicodeInFridy = SmsUnicodeConsist, LargeContentInGsm = SmsMultiSegmentConsist,
        LargeContentInUnicode = SmsUnicodeAndMultiSegmentConsist
    }
}
