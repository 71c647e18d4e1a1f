/*
 * A check box that keeps its text in native digits but hands callers European digits. Reading Text
 * converts base.Text through SMNativeToEuropeanDigits into _text, and on the UI thread if the
 * caller is on another thread. On each text change, OnTextChanged reads that European form,
 * converts it to native digits and writes it back, while _isProviderChangingText blocks the nested
 * change that the write-back can cause. The result is one outside TextChanged notification per
 * change.
 */
using System;
using PelsaTor.Controls;
using System.Drawing;
using System.ComponentModel;
using PelsaTor.Common;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    public class HPCheckbox : SMCheckbox
    {
        #region Private Members
        /// <summary>
        /// Holds the last converted text; GetArabicText writes it and the Text getter returns it.
        /// </summary>
        private string _text;
        /// <summary>
        /// Re-entry guard: true only while OnTextChanged is writing the native-digit form back.
        /// </summary>
        private bool _isProviderChangingText = false;
        private Timer timer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public HPCheckbox()
        {
            InitializeComponent();

            this.Font = SeltaRel.FieldLabelFont;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container"></param>
        public HPCheckbox(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            components = new Container();
        }
        #endregion

        #region Properties Override(s)
        /// <summary>
        /// Overridden to make this property hidden
        /// </summary>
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

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Timer CommandTimer
        {
            get { return timer; }
            set { timer = value; }
        }
        /// <summary>
        /// Returns the text with European digits
        /// </summary>
        public new virtual string Text
        {
            get
            {
                // Invoke runs GetArabicText on the control's thread and waits, so _text is filled
                // before it is returned.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(GetArabicText));
                }
                else
                {
                    GetArabicText();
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
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// OnTextChanged event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // A nested call caused by the write-back, or a call after disposal, does nothing and
            // raises no event.
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;
                // Text is read in European digits and then formatted back to native digits, so the
                // stored text stays native whichever digits were set.
                Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits,"{0}", Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        #endregion
    }
}
