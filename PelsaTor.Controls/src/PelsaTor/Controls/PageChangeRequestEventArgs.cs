/*
 * Event data for a page change request, carrying a page index and a page key that are set once in
 * the constructor and only read afterwards.
 */
using System;

namespace PelsaTor.Controls
{
    public class PageChangeRequestEventArgs : EventArgs
    {
        private string pageKey = null;
        private Int32 pageIndex = 0;


        /// <summary>
        /// Stores both arguments as given, without checking the index range or whether the key is
        /// null.
        /// </summary>
        public PageChangeRequestEventArgs(Int32 pageIndex, string pageKey)
        {
            this.pageIndex = pageIndex;
            this.pageKey = pageKey;
        }

        public Int32 PageIndex
        {
            get { return this.pageIndex; }
        }

        public string PageKey
        {
            get { return this.pageKey; }
        }
    }
}
