using System.Windows;
using System.Windows.Controls;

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

        private static readonly DependencyProperty IsHookedProperty =
            DependencyProperty.RegisterAttached("IsHooked", typeof(bool), typeof(PasswordBoxBinding));

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            if (box == null)
                return;
            if (!(bool)box.GetValue(IsHookedProperty))
            {
                box.SetValue(IsHookedProperty, true);
                box.PasswordChanged += (sender, args) => SetPassword(box, box.Password);
            }
            string text = (string)e.NewValue ?? string.Empty;
            if (box.Password != text)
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
