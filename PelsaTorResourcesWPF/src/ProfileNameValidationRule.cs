using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace PelsaTor.Resources.WPF
{
    /// <summary>
    /// A profile name must not be blank and must not hold characters a file name cannot hold,
    /// because profiles are stored under their names.
    /// </summary>
    public class ProfileNameValidationRule : ValidationRule
    {
        public static readonly ProfileNameValidationRule Instance = new ProfileNameValidationRule();

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string;
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
                return new ValidationResult(false, SR.GetString("Validation_ProfileNameEmpty"));
            if (text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return new ValidationResult(false, SR.GetString("Validation_ProfileNameInvalid"));
            return ValidationResult.ValidResult;
        }
    }
}
