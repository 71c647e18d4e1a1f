/*
 * Event data naming which IP address field changed and its new value, both fixed at construction
 * with no setters.
 */
using System;

namespace IXVEVO.Controls
{
    public class IPAddressFieldChangedEventArgs : EventArgs
    {
        private int _field;
        private int _value;
        public int Field { get { return _field; } }
        public int Value { get { return _value; } }
        public IPAddressFieldChangedEventArgs(int field, int value)
        {
            _field = field;
            _value = value;
        }
    }
}
