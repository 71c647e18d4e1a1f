/*
 * Event data carrying a single row count, set at construction and read-only afterwards.
 */
using System;

namespace PelsaTor.Presentation
{
    public class RowCountChangedEventArgs : EventArgs
    {
        private int rowCount;

        public RowCountChangedEventArgs(int rowCount)
        {
            this.rowCount = rowCount;
        }

        public int RowCount
        {
            get { return this.rowCount; }
        }
    }
}
