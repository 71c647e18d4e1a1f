using System;
using System.ComponentModel;
using System.Windows.Forms; 
using System.Drawing; 
using PelsaTor.Controls;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
    /// <summary>
    /// Rich text box whose Text getter returns European digits, while text stored in the control is
    /// rewritten to native digits on every change.
    /// </summary>
    public class HPRichTextBox : SMRichTextBox
    {
        private Boolean _isDone = false;
        private string _text;

        public HPRichTextBox(IContainer container) : this()
        {
            container.Add(this);
        }

        public HPRichTextBox()
        {
            InitializeComponent();
            base.Font = SeltaRel.ValueLabelFont;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        /// <summary>
        /// Returning false keeps the designer from writing Font out, so each instance keeps
        /// ValueLabelFont from the constructor.
        /// </summary>
        public Boolean ShouldSerializeFont()
        {
            return false;
        }

        protected override void OnHScroll(EventArgs e)
        {
            base.OnHScroll(e);
            //After RichTextbox is initialized, hscroll event is fired in .Net framework 4.0
            if (!_isDone)
            {
                // Growing and shrinking the width by one forces a relayout. _isDone limits this to
                // the first horizontal scroll of each instance.
                base.Width += 1;
                base.Width -= 1;
                _isDone = true;
            }
        }

        /// <summary>
        /// Gets or sets the current text in the edit control.
        /// </summary>
        public virtual string Text
        {
            set
            {
                base.Text = value;
            }
            // When called off the UI thread, Invoke blocks until GetArabicText has run there, so
            // _text is filled before it is returned.
            get
            {
                //base.Text is called cross-thread (e.g BeginInvoke )
                if (!InvokeRequired)
                    GetArabicText();
                else
                    Invoke((MethodInvoker)GetArabicText);
                return _text;
            }
        }

        private void GetArabicText()
        {
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        private bool _isProviderChangingText;
        protected override void OnTextChanged(EventArgs e)
        {
            
            // Assigning base.Text below raises TextChanged again. The flag makes that nested call
            // do nothing, so subscribers get one event, carrying the converted text.
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;
                // Assigning Text moves the caret, so its index is saved here and put back
                // afterwards.
                int i = base.SelectionStart;
                base.Text = String.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                base.SelectionStart = i;
                _isProviderChangingText = false;
            }

        }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
