/*
 * Immutable event data holding an integer field and its integer value, both set once in the
 * constructor and exposed only through read-only properties.
 */
using System;

namespace PelsaTor.Presentation
{
    public class IPAddressFieldChangedEventArgs : EventArgs
    {
        private int _field;
        private int _value;
        /// <summary>
        /// Field property.
        /// </summary>
        public int Field { get { return _field; } }
        /// <summary>
        /// Value property.
        /// </summary>
        public int Value { get { return _value; } }

        public IPAddressFieldChangedEventArgs(int field, int value)
        {
            _field = field;
            _value = value;
        }
    }
}
