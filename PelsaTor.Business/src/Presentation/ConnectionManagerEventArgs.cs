using System;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Provides arguments for key events raised by the <see cref="ConnectionManagerController"/>.
    /// </summary>
    public class ConnectionManagerEventArgs : EventArgs
    {
        private readonly ConnectionManagerEvent eventID;

        /// <summary>
        /// Retrieves event information
        /// </summary>
        public ConnectionManagerEvent EventID
        {
            get { return this.eventID; }
        }
     
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionManagerEventArgs"/> class.
        /// </summary>
        /// <param name="eventID">The event ID.</param>
        public ConnectionManagerEventArgs(ConnectionManagerEvent eventID)
        {
            this.eventID = eventID;
        }
    }
}
