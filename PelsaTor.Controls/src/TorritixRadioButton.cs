/*
 * A radio button that uses TorritixStyles.ValueLabelFont and stores its text with native digits,
 * while its own Text getter returns the text with European digits. OnTextChanged rewrites each new
 * text through SMEuropeanToNativeDigits, and a flag keeps that rewrite from converting again or
 * raising a second event. The getter converts back through SMNativeToEuropeanDigits and uses
 * Invoke when called off the UI thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public class TorritixRadioButton : RadioButton
    {
        private System.ComponentModel.IContainer components;

        private string _text;
        private bool _isProviderChangingText;

        public TorritixRadioButton():base()
        {
            InitializeComponent();
            this.Font = PelsaTor.Presentation.TorritixStyles.ValueLabelFont;
        }

        /// <summary>
        /// Adding the button to the container lets the container dispose it along with its other
        /// components.
        /// </summary>
        public TorritixRadioButton(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Returning false keeps the designer from writing Font into the form, since the
        /// constructor always sets it from TorritixStyles.
        /// </summary>
        public bool ShouldSerializeFont()
        {
            return false;
        }

        /// <summary>
        /// The font is hidden from the property grid and from designer serialization, so the style
        /// font from the constructor is not overridden at design time.
        /// </summary>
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

        /// <summary>
        /// Declared without override, this hides RadioButton.Text: code that holds the control as a
        /// RadioButton or Control reads base.Text with native digits, and only references of this
        /// type get the converted value.
        /// </summary>
        public virtual string Text
        {
            get
            {
                if (!InvokeRequired)
                    GetArabicText();
                else
                    Invoke(new MethodInvoker(GetArabicText));
                return _text;
            }
            set
            {
                base.Text = value;
            }
        }

        private void GetArabicText()
        {
            // This writes into the shared _text field, which the getter then returns; the field
            // has no meaning except just after this call.
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }


        protected override void OnTextChanged(EventArgs e)
        {
            // Setting base.Text below raises OnTextChanged again, and the flag makes that nested
            // call do nothing, so the text is converted once and handlers get one event. No event
            // is raised after disposal.
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
