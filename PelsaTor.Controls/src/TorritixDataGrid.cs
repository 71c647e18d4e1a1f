/*
 * Grid view that stores its Text with native digits but reports it with European digits.
 * OnTextChanged rewrites base.Text through the European-to-native format provider. The Text getter
 * converts the stored text back through the native-to-European provider into _text before
 * returning it. The flag _isProviderChangingText keeps that rewrite from re-entering itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using PelsaTor.Common;


namespace PelsaTor.Presentation
{
    /// <summary>
    /// The Datagrid view for SMDialPad.
    /// </summary>
    public class TorritixDataGrid : SMDataGridView
    {
        #region Members

        private String _text;
        /// <summary>
        /// True only while OnTextChanged is rewriting base.Text; any nested OnTextChanged call in
        /// that window does nothing.
        /// </summary>
        private Boolean _isProviderChangingText = false; 

        #endregion

        #region CTORS
        /// <summary>
        /// The instance font is FieldLabelFont, while the static TorritixFont returns
        /// ValueLabelFont; the two differ.
        /// </summary>
        public TorritixDataGrid()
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
            get
            {
                if (!InvokeRequired)
                {
                    GetArabicText(); 
                }
                else
                {
                    // Invoke is synchronous, so GetArabicText has filled _text on the UI thread
                    // before the return below reads it.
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

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_isProviderChangingText && !(IsDisposed))
            {
                _isProviderChangingText = true;
                base.Text = String.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                // Raised once, after the conversion, so TextChanged handlers see the native-digit
                // text; any nested call caused by the base.Text assignment returns early because
                // of the flag.
                base.OnTextChanged(e);
                _isProviderChangingText = false;

            }
        }       


        #endregion
    }
}
