// Stand-in for the phone-book COM server (SMMPBComServerLib), a host that is not rebuilt here.
// It keeps each phone book's entries in memory; SMMPBWrapper calls these members by name.
using System.Collections.Generic;

namespace SMMPBComServerLib
{
    public class SMPhoneBookClass
    {
        // Entries per phone book (the int the wrapper sends): first name, last name, mobile, work, home.
        private static readonly Dictionary<int, List<string[]>> books = new Dictionary<int, List<string[]>>();
        private List<string[]> selected = new List<string[]>();

        private static List<string[]> Book(int phoneBook)
        {
            lock (books)
            {
                List<string[]> book;
                if (!books.TryGetValue(phoneBook, out book))
                {
                    book = new List<string[]>();
                    books[phoneBook] = book;
                }
                return book;
            }
        }

        public void SelectEntries(int phoneBook)
        {
            List<string[]> book = Book(phoneBook);
            lock (book)
            {
                selected = new List<string[]>(book);
            }
        }

        public void GetEntriesCount(ref int count)
        {
            count = selected.Count;
        }

        public void GetEntry(int index, ref string firstName, ref string lastName, ref string mobile, ref string work, ref string home)
        {
            string[] entry = selected[index];
            firstName = entry[0];
            lastName = entry[1];
            mobile = entry[2];
            work = entry[3];
            home = entry[4];
        }

        public void DisplayPhoneBook(int phoneBook)
        {
            SelectEntries(phoneBook);
        }

        public void PhoneBookIsAvailable(int phoneBook, ref sbyte available)
        {
            // Every book is held in memory here, so each one is available.
            Book(phoneBook);
            available = 1;
        }
    }
}
