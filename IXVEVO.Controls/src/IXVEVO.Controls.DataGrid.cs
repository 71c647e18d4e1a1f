/*
 * Grid that applies a SeltaRel font at construction and routes its Text through two digit format
 * providers. Whenever the text changes, OnTextChanged rewrites the stored text with
 * SMEuropeanToNativeDigits. The Text getter formats it back with SMNativeToEuropeanDigits on the
 * UI thread. The _isProviderChangingText flag keeps that rewrite from recursing.
 */
using System.ComponentModel;
using System.Drawing;
using System;
using System.Windows.Forms;
using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
	/// <summary>
	/// Summary description for HPDataGrid.
	/// </summary>
	public class HPDataGrid : SMDataGridView
	{
        /// <summary>
        /// Constructor
        /// </summary>
		public HPDataGrid()
		{
            // Font is hidden from designer serialization below, so designer code on a hosting form
            // does not write over this value.
            Font = SeltaRel.FieldLabelFont;
        }

        public static Font HPFont
        {
            get
            {
                return SeltaRel.ValueLabelFont;
            }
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
                // Invoke blocks until GetArabicText has run on the UI thread, so _text is filled
                // before it is returned.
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
                // Assigning base.Text raises this method again; the flag makes that nested call a
                // no-op, so handlers run once, after the rewrite.
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        private string _text;
        private bool _isProviderChangingText;
    }
}
