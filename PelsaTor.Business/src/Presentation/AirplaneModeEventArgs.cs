/*
 * Event data carrying one read-only flag for the airplane-mode state, fixed once through the
 * constructor.
 */
using System;

namespace PelsaTor.Presentation
{

    public class AirplaneModeEventArgs : EventArgs
    {
        private bool airplaneModeOn;
        public AirplaneModeEventArgs(bool airplaneModeOn)
        {
            this.airplaneModeOn = airplaneModeOn;
        }
        public bool AirplaneModeOn
        {
            get
            {
                return airplaneModeOn;
            }
        }

    }

}
