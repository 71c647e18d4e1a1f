/*
 * List box that stores its text with native digits and reads it back with European digits, with
 * the field-label font forced and hidden from the designer. It also owns a components container
 * that Dispose releases.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
    public class HPListBox : ListBox
    {
        private IContainer components = null;
        private string _text;
        private bool _isProviderChangingText;
        public HPListBox()
        {
            InitializeComponent();
            Font = SeltaRel.FieldLabelFont;
        }
        /// <summary>
        /// The container must be non-null because Add is called on it directly; the control joins
        /// it before its own components are created.
        /// </summary>
        public HPListBox(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            Font = SeltaRel.FieldLabelFont;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Font Font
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
        public virtual string Text
        {
            get
            {
                // Reading off the UI thread marshals the conversion through Invoke; _text is then
                // the slot that hands the result back to the calling thread.
                if (this.InvokeRequired)
                    this.Invoke(new MethodInvoker(GetArabicText));
                else
                    GetArabicText();
                return _text;
            }
            set
            {
                base.Text = value;
            }
        }
        private void GetArabicText()
        {
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            // Text changes raised after disposal are neither converted nor passed on to listeners.
            if ((!_isProviderChangingText) && (!this.IsDisposed))
            {
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
