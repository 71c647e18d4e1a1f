/*
 * Event data pairing a byte buffer with an exchange direction; both are set at construction and
 * the stored array reference is readable through XmlData.
 */
using System;

namespace PelsaTor.Presentation {

    public class DataExchangeEventArgs : EventArgs {
        private byte[] xmlData;
        private ExchangeDirection direction;
        public DataExchangeEventArgs(byte[] _xmlData, ExchangeDirection _direction) {
            xmlData = _xmlData;
            direction = _direction;
        }
        public byte[] XmlData {
            get {
                return xmlData;
            }
        }
    }

}
