/*
 * Dialog-style base form whose constructor fixes a non-resizable dialog border, turns off
 * automatic scaling and mirrors the layout when the current thread's culture reads right to left.
 * The scaling and border properties are re-declared so the designer hides or defaults them and
 * keeps these settings. Text goes through the same digit format providers as the other controls
 * here: OnTextChanged rewrites stored text, and the getter converts it back on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using PelsaTor.Controls;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
    public class HPForm : SMForm
    {
        #region Data Members
        protected const int DefaultWidth = 660;
        protected const int DefaultHeight = 460;

        private readonly Form _parent;
        private System.ComponentModel.IContainer components = null;
        private string _text;
        private bool _isProviderChangingText;
        #endregion

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Constructor
        public HPForm()
        {
            // InitializeComponent runs first, so the border and scaling settings below override
            // it; its Text assignment already passes through OnTextChanged.
            InitializeComponent();
            // Set Some of the properties or each IXVEVO Form
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AutoScaleMode = AutoScaleMode.None;

            // Set the RTL border style
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                RightToLeft = RightToLeft.Yes;
                // RightToLeftLayout mirrors the form only while RightToLeft is Yes, so both are
                // set together.
                RightToLeftLayout = true;
            }
        }
        public HPForm(Form parent) : this()
        {
            _parent = parent;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Hidden from the Properties window and from generated code, so derived forms keep the
        /// AutoScaleMode.None set in the constructor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        new public SizeF AutoScaleDimensions
        {
            get{ return base.AutoScaleDimensions; }
            set{ base.AutoScaleDimensions = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        new public AutoScaleMode AutoScaleMode
        {
            get{ return base.AutoScaleMode; }
            set{ base.AutoScaleMode = value; }
        }
        #endregion
        #region FormBorder

        /// <summary>
        /// The default matches the constructor, so the designer writes this property only when a
        /// derived form picks another style.
        /// </summary>
        [DefaultValue(FormBorderStyle.FixedDialog)]
        new public FormBorderStyle FormBorderStyle
        {
            get { return base.FormBorderStyle; }
            set { base.FormBorderStyle = value; }
        }

        #endregion

        public virtual string Text
        {
            get
            {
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
                // The flag makes the nested OnTextChanged raised by this assignment a no-op.
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HPForm
            // 
            this.ClientSize = new System.Drawing.Size(644, 424);
            this.Name = "HPForm";
            this.Text = "HPForm";
            this.Load += new System.EventHandler(this.HPForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private void HPForm_Load(object sender, EventArgs e)
        {

        }
    }
}
