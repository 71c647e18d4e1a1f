/*
 * A group box that sets the section title font and black text at construction, and hides Font and
 * ForeColor from the property grid and from designer serialization. Any text change is rewritten
 * by OnTextChanged into native digits. Reading Text converts the stored value back to European
 * digits, and marshals to the UI thread when called from another thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public class TorritixGroupBox : SMGroupBox
    {
        public TorritixGroupBox()
        {
            InitializeComponent();
            Font = TorritixStyles.SectionTitleFont;
            ForeColor = Color.Black;
        }
        public TorritixGroupBox(IContainer container) : this()
        {
            container.Add(this);
        }
        /// <summary>
        /// Returning false keeps the designer from writing the constructor's font and colour into
        /// generated code.
        /// </summary>
        public bool ShouldSerializeFont()
        {
            return false;
        }
        public bool ShouldSerializeForeColor()
        {
            return false;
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
        [Browsable(false)]
        public new Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }


        private string _text;

        /// <summary>
        /// This hides the base Text without overriding it. The getter refreshes _text through
        /// GetArabicText, and uses Invoke when InvokeRequired so that base.Text is read on the
        /// control's thread.
        /// </summary>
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

        /// <summary>
        /// Assigning base.Text inside OnTextChanged raises TextChanged again. While this flag is
        /// set, that nested call does nothing, so the conversion and the base notification happen
        /// once for each outside change.
        /// </summary>
        private bool _isProviderChangingText;

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_isProviderChangingText && !IsDisposed) {
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}",
                    base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }


        protected override void  Dispose(bool disposing)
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
    }
}
