/*
 * Provides an attached IsDigitsOnly property. When it is true on a PasswordBox or TextBox, typed
 * text that contains any non-digit character is cancelled. Changing the property runs a callback
 * that attaches or detaches one shared static PreviewTextInput handler. Elements of other types
 * are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelsaTor.SharedUI.WPF
{
    public class TextValidator
    {

        public static readonly DependencyProperty IsDigitsOnlyProperty =
            DependencyProperty.RegisterAttached("IsDigitsOnly", typeof(bool), typeof(TextValidator),
                new FrameworkPropertyMetadata(false, OnIsDigitsOnlyChanged));

        private static void OnIsDigitsOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;

            if (box != null)
            {
                // Removing the handler first means that setting true repeatedly never stacks
                // duplicate subscriptions, and setting false leaves it detached.
                box.PreviewTextInput -= box_PreviewTextInput;
                if ((bool)e.NewValue)
                {
                    box.PreviewTextInput += box_PreviewTextInput;
                }
            }
            else
            {
                TextBox box2 = d as TextBox;

                if (box2 != null)
                {
                    box2.PreviewTextInput -= box_PreviewTextInput;
                    if ((bool)e.NewValue)
                    {
                        box2.PreviewTextInput += box_PreviewTextInput;
                    }
                }
            }
        }

        private static void box_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the whole input from reaching the box. For example,
            // "12a" is rejected in full, while "123" passes.
            e.Handled = ContainsLetters(e.Text);
        }

        /// <summary>
        /// Returns true when any character is not a digit. char.IsDigit accepts any Unicode decimal
        /// digit, not only 0–9, and an empty string returns false, so empty input is let through.
        /// </summary>
        private static bool ContainsLetters(string source)
        {
            foreach (var c in source.ToCharArray())
            {
                if (!char.IsDigit(c))
                    return true;
            }

            return false;
        }

        public static bool GetIsDigitsOnly(UIElement element)
        {
            return (bool)element.GetValue(IsDigitsOnlyProperty);
        }

        public static void SetIsDigitsOnly(UIElement element, bool value)
        {
            element.SetValue(IsDigitsOnlyProperty, value);
        }
    }
}
