/*
 * Shows a checked list box in the shared field-label font and runs its Text through
 * SMFormatProviders formats: SMEuropeanToNativeDigits when the text changes, with the result
 * written back to the control, and SMNativeToEuropeanDigits when Text is read.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;
#endregion

namespace PelsaTor.Presentation
{
    public class TorritixCheckedListBox : SMCheckedListBox
    {
        private string _text;
        private bool _isProviderChangingText;

        public TorritixCheckedListBox()
        {
            Font = TorritixStyles.FieldLabelFont;
        }
        public TorritixCheckedListBox(IContainer container) : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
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

        /// <summary>
        /// Together with the hidden, non-browsable attributes, this keeps the designer from
        /// serializing Font, so the FieldLabelFont set in the constructor stays in force.
        /// </summary>
        public bool ShouldSerializeFont()
        {
            return false;
        }


        public virtual string Text
        {
            get
            {
                // Off the UI thread the read runs through Invoke on the control's own thread, and
                // the result comes back through _text.
                if (!this.InvokeRequired)
                    GetArabicText();
                else
                    this.Invoke(new MethodInvoker(GetArabicText));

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
            if (!_isProviderChangingText && !this.IsDisposed)
            {
                // Writing base.Text raises TextChanged again; the flag makes that nested call do
                // nothing, so listeners are notified once, by the outer call, with the converted
                // text.
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

    }

}
