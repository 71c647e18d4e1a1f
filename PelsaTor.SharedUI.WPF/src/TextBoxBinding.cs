using System.Windows;
using System.Windows.Controls;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Attached SelectionStart/SelectionLength for a TextBox, so a view model can follow and move
    /// the caret and selection through bindings (like ListViewBinding and ScrollViewerBinding).
    /// </summary>
    public class TextBoxBinding
    {
        public static readonly DependencyProperty SelectionStartProperty =
            DependencyProperty.RegisterAttached("SelectionStart", typeof(int), typeof(TextBoxBinding),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectionStartChanged));

        public static readonly DependencyProperty SelectionLengthProperty =
            DependencyProperty.RegisterAttached("SelectionLength", typeof(int), typeof(TextBoxBinding),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectionLengthChanged));

        /// <summary>
        /// A value set from the view model moves the caret; a value copied from the box is already
        /// in place and changes nothing.
        /// </summary>
        private static void OnSelectionStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox != null && textBox.SelectionStart != (int)e.NewValue)
            {
                textBox.SelectionStart = (int)e.NewValue;
            }
        }

        private static void OnSelectionLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox != null && textBox.SelectionLength != (int)e.NewValue)
            {
                textBox.SelectionLength = (int)e.NewValue;
            }
        }

        public static int GetSelectionStart(TextBox textBox)
        {
            return (int)textBox.GetValue(SelectionStartProperty);
        }

        public static void SetSelectionStart(TextBox textBox, int value)
        {
            textBox.SetValue(SelectionStartProperty, value);
        }

        public static int GetSelectionLength(TextBox textBox)
        {
            return (int)textBox.GetValue(SelectionLengthProperty);
        }

        public static void SetSelectionLength(TextBox textBox, int value)
        {
            textBox.SetValue(SelectionLengthProperty, value);
        }
    }
}
