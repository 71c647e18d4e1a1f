/*
 * Extends SMForm into a fixed dialog that scales by font and lays out right to left when the
 * current culture reads right to left. Text is converted both ways through format providers. The
 * getter formats base.Text with SMNativeToEuropeanDigits, using Invoke when called from a thread
 * other than the one owning the handle. Every text change is written back into base.Text through
 * SMEuropeanToNativeDigits before the event is raised. A guard flag keeps that write-back from
 * looping.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using PelsaTor.Common;
namespace PelsaTor.Presentation {
    /// <summary>
    /// Summary description for TorritixForm.
    /// </summary>
    public class TorritixForm : SMForm {
        #region Constants

        /// <summary>
        /// Not read here; TorritixPillarForm uses them as its starting client size of 660 by 460.
        /// </summary>
        protected const int DefaultWidth = 660;
        protected const int DefaultHeight = 460;

        #endregion

        #region Designer Generated Code

        private IContainer components;

        #endregion

        #region Members

        /// <summary>
        /// Readonly and set only by the parent constructor, so it stays null when the default
        /// constructor is used.
        /// </summary>
        readonly Form _parent;

        /// <summary>
        /// Holds the last converted text; it is refilled on every read of Text.
        /// </summary>
        string _text;

        /// <summary>
        /// True only while OnTextChanged writes the converted text back into base.Text.
        /// </summary>
        bool _isProviderChangingText;

        #endregion

        #region Constructor [Default]

        public TorritixForm()
            : base() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Replaces SMForm's Sizable border; the DefaultValue on FormBorderStyle below is
            // changed to match.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.AutoScaleMode = AutoScaleMode.Font;

            // Checks the culture of the constructing thread once; later culture changes do not
            // reach an existing form.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft) {
                this.RightToLeft = RightToLeft.Yes;
                this.RightToLeftLayout = true;
            }
        }

        #endregion

        #region Constructor [Parent]

        public TorritixForm(Form parent)
            : this() {
            _parent = parent;
        }

        #endregion

        #region Auto Scaling Properties

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so designer code does not
        /// store scaling values for derived forms.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new SizeF AutoScaleDimensions {
            get { return base.AutoScaleDimensions; }
            set { base.AutoScaleDimensions = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new AutoScaleMode AutoScaleMode {
            get { return base.AutoScaleMode; }
            set { base.AutoScaleMode = value; }
        }

        #endregion

        #region Formatting Properties

        [DefaultValue(FormBorderStyle.FixedDialog)]
        public new FormBorderStyle FormBorderStyle {
            get { return base.FormBorderStyle; }
            set { base.FormBorderStyle = value; }
        }

        #endregion

        #region Text Property

        public new virtual string Text {
            get {
                // Invoke runs GetArabicText on the handle's thread and waits for it, so _text is
                // filled before it is returned.
                if (!InvokeRequired)
                    GetArabicText();
                else
                    Invoke(new MethodInvoker(this.GetArabicText));

                return _text;
            }

            set {
                base.Text = value;
            }
        }

        private void GetArabicText() {
            // Reads base.Text; reading this.Text here would call the getter again without end.
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        protected override void OnTextChanged(EventArgs e) {
            if (!_isProviderChangingText && !this.IsDisposed) {
                // Setting base.Text below raises TextChanged again; the flag makes that nested
                // call do nothing, so handlers run once, with the converted text.
                _isProviderChangingText = true;

                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);

                _isProviderChangingText = false;
            }
        }

        #endregion

        private void TorritixForm_Load(object sender, System.EventArgs e) {

        }

        #region Dispose

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TorritixForm
            // 
            this.ClientSize = new System.Drawing.Size(644, 424);
            this.Name = "TorritixForm";
            this.Text = "TorritixForm";
            this.Load += new System.EventHandler(this.TorritixForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
