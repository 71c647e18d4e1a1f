/*
 * Holds one shared instance of each digit-converting format provider, created when the class is
 * initialized and returned by these properties, so callers reuse the same two objects instead of
 * constructing their own.
 */
namespace PelsaTor.Common
{
    public static class SMFormatProviders
    {
        private static readonly SMEuropeanToNativeDigitsFormatProvider
            _smEuropeanToNative = new SMEuropeanToNativeDigitsFormatProvider();

        private static readonly SMNativeToEuropeanDigitsFormatProvider
            _smNativeToEuropean = new SMNativeToEuropeanDigitsFormatProvider();

        public static SMEuropeanToNativeDigitsFormatProvider SMEuropeanToNativeDigits
        {
            get { return _smEuropeanToNative; }
        }

        public static SMNativeToEuropeanDigitsFormatProvider SMNativeToEuropeanDigits
        {
            get { return _smNativeToEuropean; }
        }
    }
}
