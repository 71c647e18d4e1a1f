using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// The Datagrid view for SMDialPad.
    /// </summary>
    public class TorritixDataGridView : DataGridView
    {
        #region Members

        private String _text;
        private Boolean _isProviderChangingText = false;
        #endregion

        #region CTORS

        /// <summary>
        /// The instance font is FieldLabelFont, while the static TorritixFont below returns
        /// ValueLabelFont; the two are different.
        /// </summary>
        public TorritixDataGridView()
            : base()
        {
            Font = TorritixStyles.FieldLabelFont;
        }
        #endregion


        public new static Font TorritixFont
        {
            get { return TorritixStyles.ValueLabelFont; }
        }

        #region HIDING SOME PROPERTIES
        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>Font property.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <value>Text</value>
        public new virtual String Text
        {
            // Returns European digits; base.Text holds native digits. From a non-UI thread, the
            // conversion is marshalled with a blocking Invoke.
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

                return _text;

            }
            set
            {
                base.Text = value;
            }
        }

        private void GetArabicText()
        {
            _text = String.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        /// <summary>
        /// Converts the text to native digits, then raises TextChanged once. The flag stops the
        /// re-entrant call caused by setting base.Text, and a disposed control is skipped.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!_isProviderChangingText && !(IsDisposed))
            {
                _isProviderChangingText = true;
                base.Text = String.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;

            }
        }

        #endregion
    }
}
