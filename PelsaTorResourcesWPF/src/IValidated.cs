using System;
using System.Windows.Controls;

namespace PelsaTor.Resources.WPF
{
    /// <summary>
    /// A view model that checks its own properties by name.
    /// </summary>
    public interface IValidated
    {
        ValidationResult Validate(string propertyName);

        /// <summary>
        /// Raised with a property name whose check must run again (its rule changed).
        /// </summary>
        event Action<string> InvalidateRequared;
    }
}
