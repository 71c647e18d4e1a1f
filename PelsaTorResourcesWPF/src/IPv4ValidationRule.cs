/*
 * Checks a bound value as a dotted-decimal IPv4 address and, on failure, returns the catalog's
 * error text; Instance lets bindings share one rule object.
 */
using System.Globalization;
using System.Windows.Controls;

namespace PelsaTor.Resources.WPF
{
    /// <summary>
    /// Accepts a dotted IPv4 address of four numbers 0-255, e.g. "10.0.0.1".
    /// </summary>
    public class IPv4ValidationRule : ValidationRule
    {
        public static readonly IPv4ValidationRule Instance = new IPv4ValidationRule();

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string;
            string[] parts = (text ?? string.Empty).Trim().Split('.');
            bool valid = parts.Length == 4;
            foreach (string part in parts)
            {
                int number;
                // NumberStyles.None rejects signs, spaces and hex, and the three-digit cap rejects
                // "0255"; an empty part, as in "1..2.3", fails too.
                valid &= part.Length > 0 && part.Length <= 3 && int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out number) && number <= 255;
            }
            return valid ? ValidationResult.ValidResult : new ValidationResult(false, SR.GetString("Validation_InvalidIPv4"));
        }
    }
}
