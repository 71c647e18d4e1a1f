/*
 * Event data that names a requested page by both index and key; both values are fixed at
 * construction and nothing checks that they agree.
 */
using System;

namespace PelsaTor.Presentation
{
    public class PageChangeRequestEventArgs:EventArgs
    {
        int pageIndex;
        string pageKey;

        public PageChangeRequestEventArgs(int pageIndex,string  pageKey)
        {
            this.pageIndex = pageIndex;
            this.pageKey = pageKey;
        }

        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
        }

        public string PageKey
        {
            get
            {
                return pageKey;
            }
        }
    }
}
