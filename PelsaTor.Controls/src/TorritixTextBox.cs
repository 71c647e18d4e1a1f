/*
 * A text box with the value label font, a MaxLength of 254 set at construction, and an optional
 * digit-only key mask. Like the group box, it stores text with native digits, and its Text getter
 * returns European digits, marshalling to the UI thread when needed. OnTextChanged keeps the caret
 * at the same index across the digit rewrite.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public class TorritixTextBox : SMTextBox
    {
        private Mask mask = Mask.None;

        protected override  void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public TorritixTextBox()
        {
            InitializeComponent();
            this.Font = TorritixStyles.ValueLabelFont;
            // 254 differs from the DefaultValue of 256 declared on MaxLength, so the designer
            // treats it as a non-default value and serializes it.
            this.MaxLength = 254;
        }
        public TorritixTextBox(IContainer container) : this()
        {
            container.Add(this);
        }
        public bool ShouldSerializeFont()
        {
            return false;
        }

        [Category("Appearance")]
        [DefaultValue(Mask.None)]
        public Mask Mask
        {
            get { return mask; }
            set { mask = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [DefaultValue(256)]
        public override int MaxLength {
            get { return base.MaxLength;  }
            set { base.MaxLength = value; }
        }

        /// <summary>
        /// Only letters and digits are checked. With Mask.Digit a letter is swallowed by setting
        /// Handled, while punctuation and control keys such as Backspace pass through. Char.IsDigit
        /// accepts any Unicode decimal digit, not only 0 to 9.
        /// </summary>
        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            if (Char.IsLetterOrDigit(e.KeyChar))
            {
                switch (mask)
                {
                    case Mask.Digit:
                        if (!Char.IsDigit(e.KeyChar))
                        {
                            e.Handled = true;
                            return;
                        }
                        break;
                }
            }
            base.OnKeyPress(e);
        }

        private string _text;

        public virtual string Text
        {
            get
            {
                if (!InvokeRequired)
                {
                    GetArabicText();
                }
                else
                {
                    Invoke(new MethodInvoker(GetArabicText));
                }
                return this._text;
            }
            set
            {
                base.Text = value;
            }
        }

        private void GetArabicText()
        {
            this._text = String.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        private bool _isProviderChangingText;

        /// <summary>
        /// Assigning base.Text moves the caret to the start, so SelectionStart is saved first and
        /// restored afterwards. Example: typing the third character leaves ss at 3, and the caret
        /// returns to 3 after the rewrite. The flag stops the nested TextChanged from converting
        /// again.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!_isProviderChangingText && !IsDisposed) {
                _isProviderChangingText = true;
                int ss = SelectionStart;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}",
                    base.Text);
                base.OnTextChanged(e);
                SelectionStart = ss;
                _isProviderChangingText = false;
            }
        }
    }
}
