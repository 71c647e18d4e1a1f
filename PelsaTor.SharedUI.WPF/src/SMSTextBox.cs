namespace PelsaTor.SharedUI.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using PelsaTor.UI.Models;

    /// <summary>
    /// A Customized Textbox for providing fixed max length of input text.
    /// </summary>
    public class SmsTextBox : TextBox
    {
        /// <summary>
        /// Get or set the max length of input SMS text
        /// </summary>
        public int MaxLengthBinding
        {
            get { return (int)GetValue(MaxLengthBindingProperty); }
            set { SetValue(MaxLengthBindingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="SmsTextInfo"/> that the Sms text post this content.
        /// </summary>
        public SMSTextInfo SmsTextInfo
        {
            get { return (SMSTextInfo)GetValue(SmsTextInfoProperty); }
            set { SetValue(SmsTextInfoProperty, value); }
        }

        /// <summary>
        /// Binding property for MaxLengthBinding
        /// </summary>
        public static readonly DependencyProperty MaxLengthBindingProperty = DependencyProperty.Register(
            "MaxLengthBinding",
            typeof(int),
            typeof(SmsTextBox),
            new PropertyMetadata(new PropertyChangedCallback(OnMaxLengthBindingChanged)));

        /// <summary>
        /// Binding property for Sms text info.
        /// </summary>
        public static readonly DependencyProperty SmsTextInfoProperty = DependencyProperty.Register(
            "SmsTextInfo",
            typeof(SMSTextInfo),
            typeof(SmsTextBox));

        private static void OnMaxLengthBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as SmsTextBox;
            if (textBox != null)
            {
                // TextBox.MaxLength does the actual limiting. A bound value of zero means no limit
                // there as well.
                textBox.MaxLength = (int)e.NewValue;
            }
        }

        /// <summary>
        /// A customized preview input method to check if the max length should reached with inputing a 
        /// GSM extention char.
        /// </summary>
        /// <param name="e">Text Comp Args</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // A zero limit or Unicode text falls through to normal input. SmsTextInfo must be
            // non-null whenever a limit is set with non-Unicode text.
            if (this.MaxLengthBinding != 0 && !this.SmsTextInfo.IsUnicode)
            {
                string s = e.Text;
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];
                    // In the GSM 7-bit alphabet, extension and single-shift characters are sent as
                    // an escape plus the character, so each uses two units of the limit.
                    bool isGSMDefaultExtensionChar = 
                        SMSCharacterDefineSmsTable.IsGSMDefaultExtensionChar(c, this.SmsTextInfo.CurentDcc) |
                        SMSCharacterDefineSmsTable.IsSingleShiftChar(c, this.SmsTextInfo.CurentDcc);
                    // Example: with a limit of 160 and 159 characters typed, one unit is left,
                    // which is too few for such a character.
                    if (isGSMDefaultExtensionChar && this.MaxLengthBinding - this.Text.Length == 1)
                    {
                        // Marking the event handled stops the whole input from being inserted. The
                        // remaining characters are not examined.
                        e.Handled = true;
                        break;
                    }
                }
            }
            else
            {
                base.OnPreviewTextInput(e);
            }
        }

        /// <summary>
        /// A customized preview key down method for SMS.
        /// </summary>
        /// <param name="e">Key Event Args</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            //  temporarily set MaxLength property of TextBox to be MaxLengthBinding + 1
            //  when Return is pressed and the length of the text has not reached MaxLengthBinding
            if (this.MaxLengthBinding != 0)
            {
                // Example: with a limit of 160 and 150 characters typed, MaxLength becomes 161
                // before the key is processed. At exactly 160 it is left unchanged.
                if (e.Key == Key.Return && this.Text.Length != this.MaxLengthBinding)
                {
                    this.MaxLength = this.MaxLengthBinding + 1;
                    this.Dispatcher.BeginInvoke(new Action(() => this.MaxLength = this.MaxLengthBinding));
                }
            }

            // Base handling runs after the limit change, so the Return key is processed with the
            // raised MaxLength.
            base.OnPreviewKeyDown(e);
        }
    }
}
