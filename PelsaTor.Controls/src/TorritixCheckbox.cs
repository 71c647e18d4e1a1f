/*
 * Checkbox that keeps its displayed text in one digit form and returns it in another.
 * OnTextChanged rewrites base.Text through the SMEuropeanToNativeDigits provider whenever the text
 * changes. The Text getter converts base.Text back through SMNativeToEuropeanDigits into the _text
 * field and returns that field. The getter runs its conversion on the control's UI thread.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    public class TorritixCheckbox : SMCheckbox
    {
        #region Designer generated code
        private System.ComponentModel.IContainer components;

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
        #endregion

        public TorritixCheckbox()
        {
            InitializeComponent();
            Font = TorritixStyles.FieldLabelFont;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the font is set before the control joins the
        /// container; a null container is skipped.
        /// </summary>
        public TorritixCheckbox(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// Hidden and not serialized, so designer code cannot overwrite the font assigned in the
        /// constructor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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

        public new virtual string Text
        {
            get
            {
                // When called from another thread, Invoke runs the conversion on the control's
                // thread and blocks until it ends, so _text is filled before it is returned.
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
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits
                                     , "{0}", base.Text);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Assigning base.Text below raises TextChanged again. The flag makes that nested call
            // do nothing, so the event reaches subscribers once, and only after the digits have
            // been rewritten.
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;

                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits
                                         , "{0}", base.Text);

                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        #region Membervariables

        private string _text;
        private bool _isProviderChangingText;
        #endregion

        private Timer timer;

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Timer CommandTimer
        {
            get
            {
                return timer;
            }
            set
            {
                timer = value;
            }
        }
    }
}
