using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Attached Password for a PasswordBox, whose own Password cannot be bound: typing copies the
    /// text to the attached value (and so to the view model), and the view model clearing its value
    /// clears the box.
    /// </summary>
    public class PasswordBoxBinding
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxBinding),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        static PasswordBoxBinding()
        {
            // Every PasswordBox reports its typing here; only a box whose Password is bound copies it.
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(OnBoxPasswordChanged));
        }

        private static void OnBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            if (BindingOperations.IsDataBound(box, PasswordProperty) && GetPassword(box) != box.Password)
            {
                box.SetCurrentValue(PasswordProperty, box.Password);
            }
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            string text = (string)e.NewValue ?? string.Empty;
            if (box != null && box.Password != text)
            {
                box.Password = text;
            }
        }

        public static string GetPassword(PasswordBox box)
        {
            return (string)box.GetValue(PasswordProperty);
        }

        public static void SetPassword(PasswordBox box, string value)
        {
            box.SetValue(PasswordProperty, value);
        }
    }
}
