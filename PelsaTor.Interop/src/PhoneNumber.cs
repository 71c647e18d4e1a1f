/*
 * Pairs a phone number string with its type; both are set in the constructor and exposed
 * read-only.
 */
using System;

namespace PelsaTor.Interop
{
    public class PhoneNumber
    {
        public enum PhoneNumberType
        {
            Pager = 9,
            Home = 8,
            Work2 = 7,
            Mobile = 5,
            PhoneOther = 4,
            PhoneDefault = 3,
            FaxWork = 2,
            FaxHome = 1,
            FaxDefault = 0,
            Work = 6,
            /// <summary>
            /// MOBILE has the same value 5 as Mobile, so the two compare equal and cannot be told
            /// apart.
            /// </summary>
            MOBILE = Mobile
        }

        private PhoneNumberType phoneNumberType;
        private string number;

        public PhoneNumber(PhoneNumberType phoneNumberType, string number)
        {
            this.phoneNumberType = phoneNumberType;
            this.number = number;
        }

        public PhoneNumberType Type
        {
            get { return phoneNumberType; }
        }

        public string Number
        {
            get { return number; }
        }
    }
}
