/*
 * Reaches a phone book COM server late-bound: the constructor loads an interop assembly by name
 * and creates its phone book object, and every public method calls into it by method name through
 * reflection. Outputs are read back from the same argument arrays after each call. Failures are
 * traced at construction and swallowed in the public methods, which then return empty or false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PelsaTor.Common;

namespace PelsaTor.Interop
{
    public class SMMPBWrapper
    {
        public enum PhoneBook
        {
            Outlook = 0,
            WAB = 1,
            SIM = 2,
            Internal = 3
        }

        private Assembly smpbComServerRCW;
        private object phoneBook;

        public SMMPBWrapper()
        {
            try
            {
                // If loading or creation throws, the failure is traced and phoneBook stays null,
                // so every public method does nothing and returns empty or false.
                smpbComServerRCW = Assembly.Load("SMMPBComServerLib");
                phoneBook = smpbComServerRCW.CreateInstance("SMMPBComServerLib.SMPhoneBookClass");
            }
            catch (Exception e)
            {
                SMTraceUtility.Trace(SMTraceLevel.Basic, "Failed to load SMMPBComServerLib RCW for SMMPBComServer. Phone book features are disabled.\n" + e.Message);
            }
        }

        public List<PhoneBookEntry> GetEntries(PhoneBook phoneBookType)
        {
            object[] args = null;
            List<PhoneBookEntry> phoneBookEntries = new List<PhoneBookEntry>();
            PhoneBookEntry entry = null;

            if (phoneBook != null)
            {
                string firstName = null, lastName = null, number1 = null, number2 = null, number3 = null;
                args = null;

                try
                {
                    // The enum is passed as its int value, for example SIM becomes 2.
                    args = new object[] { (int)phoneBookType };
                    InvokeMethod("SelectEntries", args);

                    // get the number of rows
                    int noOfEntries = 0;
                    // MethodInfo.Invoke writes by-ref outputs back into the args array, so the
                    // count is read from args[0] after the call.
                    args = new object[] { noOfEntries };
                    InvokeMethod("GetEntriesCount", args);
                    noOfEntries = (int)args[0];

                    for (int i = 0; i < noOfEntries; i++)
                    {
                        // The name and number slots carry the previous row's values in; only what
                        // the call writes back is used.
                        args = new object[] { i, firstName, lastName, number1, number2, number3 };
                        InvokeMethod("GetEntry", args);

                        firstName = (string)args[1];
                        lastName = (string)args[2];
                        // The slots map crosswise: args[3] ends up as Mobile, args[4] as Work and
                        // args[5] as Home.
                        number2 = (string)args[3];
                        number1 = (string)args[4];
                        number3 = (string)args[5];

                        entry = new PhoneBookEntry(firstName, lastName, "", "", "", "", "", "", "");
                        entry.AddPhoneNumber(PhoneNumber.PhoneNumberType.Home, number3);
                        entry.AddPhoneNumber(PhoneNumber.PhoneNumberType.Work, number1);
                        entry.AddPhoneNumber(PhoneNumber.PhoneNumberType.Mobile, number2);
                        phoneBookEntries.Add(entry);
                    }
                }
                catch (Exception)
                {
                }
            }
            
            // An exception partway through stops the loop silently, so the list keeps the rows
            // read before it.
            return phoneBookEntries;
        }

        public void DisplayPhoneBook(PhoneBook phoneBookType)
        {
            object[] args = null;

            if(phoneBook != null)
            {
                try
                {
                    args = new object[] { (int)phoneBookType };
                    InvokeMethod("DisplayPhoneBook", args);
                }
                catch (Exception)
                {
                    
                }
            }
        }

        public bool IsPhoneBookAvailable(PhoneBook phoneBookType)
        {
           object[] args = null;

            if (phoneBook != null)
            {
                bool retVal = false;
                sbyte pbAvailable = 0;

                // After the call args[1] holds the flag, and any nonzero value means available.
                args = new object[] { (int)phoneBookType, pbAvailable };
                
                try
                {
                    InvokeMethod("PhoneBookIsAvailable", args);
                }
                catch (Exception)
                {
                    return retVal;
                }

                retVal = ((sbyte)args[1] != 0);
                return retVal;
            }
            else
            {
                return false;
            }
        }

       /// <summary>
       /// GetMethod returns null for a name with no public match, so Invoke then throws, which each
       /// caller catches.
       /// </summary>
       private void InvokeMethod(string methodName, object[] parameters)
        {
            MethodInfo methodInfo = null;
            Type type = null;

            type = phoneBook.GetType();
            methodInfo = type.GetMethod(methodName);
            methodInfo.Invoke(phoneBook, parameters);
        }
    }
}
