/*
 * Checked list box that stores its text with native digits but hands European digits to callers,
 * and keeps a fixed field-label font out of designer serialization.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Controls;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
    public class HPCheckedListBox : SMCheckedListBox
    {
        private string _text;
        /// <summary>
        /// Set while OnTextChanged rewrites base.Text, so the nested TextChanged from that write is
        /// skipped rather than recursing.
        /// </summary>
        private bool _isProviderChangingText;
        public HPCheckedListBox()
        {
            Font = SeltaRel.FieldLabelFont;
        }
        /// <summary>
        /// A null container is allowed; the control is then simply not added to one.
        /// </summary>
        public HPCheckedListBox(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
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
        public bool ShouldSerializeFont()
        {
            return false;
        }
        /// <summary>
        /// The getter runs the conversion on the control's UI thread through Invoke when called
        /// from another thread, then returns the cached result.
        /// </summary>
        public virtual string Text
        {
            get
            {
                if (base.InvokeRequired)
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
            if ((!_isProviderChangingText) && (!this.IsDisposed))
            {
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                // Listeners are notified only after the text has been converted to native digits.
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }
    }
}
