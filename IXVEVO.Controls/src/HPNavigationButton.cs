/*
 * Label-based navigation button that carries a style setting and converts its text between digit
 * systems: stored text uses native digits, and the Text getter returns European digits.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
    public class HPNavigationButton : SMLabel
    {
        private string _text;
        private bool _isProviderChangingText;
        /// <summary>
        /// Initialised to the same value named in DefaultValue, so the designer omits ButtonStyle
        /// from generated code until it is changed.
        /// </summary>
        private NavigationButtonType buttonStyle = NavigationButtonType.LauncherButton;
        public HPNavigationButton()
        {
            // Assigned in the constructor because the Font property is hidden from the designer
            // and not serialized by it.
            Font = SeltaRel.FieldLabelFont;
        }
        [DefaultValue(NavigationButtonType.LauncherButton), Category("Appearance")]
        public NavigationButtonType ButtonStyle
        {
            get { return buttonStyle; }
            set
            {
                buttonStyle = value;
            }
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
        public virtual string Text
        {
            get
            {
                // Invoke blocks until GetArabicText has run on the UI thread, so _text is filled
                // before it is returned.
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
                // Raising the flag before the write makes the re-entrant OnTextChanged skip, so
                // the conversion runs once per change.
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }
    }
}
