/*
 * Tree view that starts with ValueLabelFont and keeps Text in native digits while returning it
 * with European digits. OnTextChanged rewrites base.Text through the European-to-native provider
 * under a re-entrancy flag. The Text getter rebuilds _text through the native-to-European provider
 * on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Tree view with default styles set.
    /// </summary>
    public class TorritixTreeView : SMTreeView
    {
        #region Members

        private String _text;

        /// <summary>
        /// Left at its default false; set only for the span of the rewrite in OnTextChanged.
        /// </summary>
        private Boolean _isProviderChangingText;
        #endregion

        #region CTOR

        public TorritixTreeView()
        {
            Initialize();
        }
        #endregion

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
                    // Invoke runs GetArabicText on the control's thread and waits, so _text is
                    // filled before it is returned.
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
                base.OnTextChanged(e);
                // Cleared after base.OnTextChanged, so a Text change made by a TextChanged handler
                // skips conversion and raises no event.
                _isProviderChangingText = false;

            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes necessary values.
        /// </summary>
        private void Initialize()
        {
            // Assigned through the overridden Font property, which passes straight to the base
            // control.
            Font = TorritixStyles.ValueLabelFont;
        }
        #endregion
    }
}
