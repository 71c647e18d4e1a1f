/*
 * Tree view that sets a SeltaRel value font on construction, hides Font from the designer, and
 * applies the same digit rewrite to Text. OnTextChanged stores it formatted with
 * SMEuropeanToNativeDigits, and the getter, run on the UI thread, formats it back with
 * SMNativeToEuropeanDigits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
    public class HPTreeView : SMTreeView
    {
        public HPTreeView()
        {
            Initialize();
        }

        private void Initialize()
        {
            Font = SeltaRel.ValueLabelFont;
        }
        /// <summary>
        /// override the Font property to be non-browsable
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// Text
        /// </summary>
        public virtual string Text
        {
            get
            {
                // Invoke is synchronous, so _text is written on the UI thread before the getter
                // returns it.
                if (InvokeRequired)
                    Invoke((MethodInvoker)GetArabicText);
                else
                    GetArabicText();
                return _text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// GetArabicText
        /// </summary>
        private void GetArabicText()
        {
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        /// <summary>
        /// OnTextChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;
                // This assignment re-enters OnTextChanged; the flag set above skips that nested
                // call and is cleared only after base.OnTextChanged returns.
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        private string _text;
        private bool _isProviderChangingText;
    }
}
