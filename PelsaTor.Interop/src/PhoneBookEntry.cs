/*
 * Holds one contact's name, address and email, set once in the constructor and exposed read-only,
 * plus a growing list of typed phone numbers. Numbers are added only through AddPhoneNumber, which
 * wraps each type and string in a new PhoneNumber.
 */
using System.Collections.Generic;

namespace PelsaTor.Interop
{
    public class PhoneBookEntry
    {
        private string firstName;
        private string lastName;
        private string title;
        private string address1;
        private string address2;
        private string city;
        private string state;
        private string zipCode;
        private string country;
        private string email;
        /// <summary>
        /// Created empty in the constructor and only appended to, so it is never null and keeps the
        /// order of additions.
        /// </summary>
        private List<PhoneNumber> phoneNumbers;

        public PhoneBookEntry(string firstName, string lastName, string title, string address1, string address2, string city, string zipCode, string country, string email)
        {
            this.firstName = firstName;
            this.lastName = lastName;
            this.title = title;
            this.address1 = address1;
            this.address2 = address2;
            this.city = city;
            this.zipCode = zipCode;
            this.country = country;
            this.email = email;

            this.phoneNumbers = new List<PhoneNumber>();
        }

        public string FirstName
        {
            get { return this.firstName; }
        }

        public string LastName
        {
            get { return this.lastName; }
        }

        public string Title
        {
            get { return this.title; }
        }

        public string Address1
        {
            get { return this.address1; }
        }

        public string Address2
        {
            get { return this.address2; }
        }

        public string City
        {
            get { return this.city; }
        }

        public string State
        {
            get { return this.state; }
        }

        public string ZipCode
        {
            get { return this.zipCode; }
        }

        public string Country
        {
            get { return this.country; }
        }

        public string Email
        {
            get { return this.email; }
        }

        /// <summary>
        /// Returns a new array copied from the list on each call, so changing the array leaves the
        /// entry unchanged; with no numbers added it is empty, not null.
        /// </summary>
        public PhoneNumber[] PhoneNumbers
        {
            get { return this.phoneNumbers.ToArray(); }
        }  

        /// <summary>
        /// There is no check for duplicates or null: the same type can be added more than once, and
        /// the number is stored as given.
        /// </summary>
        public void AddPhoneNumber(PhoneNumber.PhoneNumberType type, string number)
        {
            this.phoneNumbers.Add(new PhoneNumber(type, number));
        }
    }
}
