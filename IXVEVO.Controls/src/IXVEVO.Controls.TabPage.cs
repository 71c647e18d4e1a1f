/*
 * Tab page that hides its font from the designer and sets a SeltaRel caption font in the
 * constructor. Its Text follows the shared two-step digit rewrite. OnTextChanged stores text
 * formatted with SMEuropeanToNativeDigits, guarded by a reentrancy flag. The getter returns it
 * formatted with SMNativeToEuropeanDigits, marshalled to the UI thread. The attributes keep the
 * page out of the toolbox and expose it to COM.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using PelsaTor.Controls;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
    /// <summary>
    /// IXVEVO TabPage
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [DefaultProperty("Text")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    [Designer(typeof(HPTabPageDesigner))]
    [DefaultEvent("Click")]
    [ComVisible(true)]
    public class HPTabPage : SMTabPage
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public HPTabPage()
        {
            // Creates the components container that Dispose releases, before the font is applied.
            InitializeComponent();
            Font = SeltaRel.TabPageCaptionFont;
        }
        #endregion

        /// <summary>
        /// Determines whether the font should be serialzied
        /// </summary>
        /// <returns>false</returns>
        public bool ShouldSerializeFont()
        {
            // The designer looks for a ShouldSerialize method named after the property; returning
            // false means Font is never written to generated code.
            return false;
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
            // Declared virtual rather than override, this Text hides the base property, so code
            // holding a base-class reference reads base.Text without the conversion.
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
            // string.Format passes the argument to the provider's custom formatter when it
            // supplies one; otherwise the text comes back unchanged.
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
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        #region Dispose

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the managed dispose path releases the container; a finalizer call with
            // disposing false leaves it alone.
            if (disposing && ( components != null ))
            {
                components.Dispose();
            }
            base.Dispose (disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private string _text;
        private bool _isProviderChangingText;
    }
}
