using System;
using System.Windows.Forms;
using System.Drawing;
using PelsaTor.Common;

using PelsaTor.Presentation;
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Summary description for SMRichTextBox.
    /// </summary>
    public class SMRichTextBox : RichTextBox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor

        /// <summary>
        /// This constructor is called by the Windows.Forms Designer.
        /// </summary>
        public SMRichTextBox()
        {
            InitializeComponent();
        }

        #endregion
        #region Dispose
        #region Dispose Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion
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
    }

    /// <summary>
    /// Control derived from a RichTextBox.
    /// </summary>
    public class TorritixRichTextBox : SMRichTextBox
    {
        #region Designer Generated Code

        private IContainer components;

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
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

        #endregion

        #region Members

        /// <summary>
        /// Calls the base class constructor and sets the font
        /// </summary>
        public TorritixRichTextBox()
            : base()
        {
            InitializeComponent();
            // The constructor font always applies, because the Font property is hidden and
            // ShouldSerializeFont returns false, so the designer never writes a font that would
            // override it.
            Font = TorritixStyles.ValueLabelFont;
        }

        /// <summary>
        /// Calls the default constructor and adds the control to the container
        /// </summary>
        /// <param name="container">Container to add to.</param>
        public TorritixRichTextBox( IContainer container)
            : this()
        {
            container.Add( this );
        }

        #endregion

        #region Font Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// The designer calls ShouldSerialize methods by property name; returning false keeps Font
        /// out of generated code.
        /// </summary>
        public bool ShouldSerializeFont()
        {
            return false;
        }

        #endregion

        #region Events

        bool _isDone;

        /// <summary>
        /// Blatant hack to get text to show up in some cases
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHScroll( EventArgs e )
        {
            base.OnHScroll( e );
            if( _isDone == false )
            {
                this.Width += 1;
                this.Width -= 1;
                _isDone = true;
            }
        }

        #endregion

        #region Text Methods

        string _text;

        /// <summary>
        /// Returns the text with native digits converted to European ones, and reads base.Text on
        /// the UI thread through Invoke when called from another thread.
        /// </summary>
        public new virtual string Text
        {
            get
            {
                if ( !InvokeRequired )
                    GetArabicText();
                else
                    Invoke( new MethodInvoker( this.GetArabicText ) );
                return _text;
            }
            set
            {
                base.Text = value;
            }
        }

        private void GetArabicText()
        {
            _text = string.Format( SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text );
        }

        bool _isProviderChangingText;

        /// <summary>
        /// Converts digits to native form on every change; the flag stops the base.Text assignment
        /// from re-entering this handler.
        /// </summary>
        protected override void OnTextChanged( EventArgs e )
        {
            if( !_isProviderChangingText && !this.IsDisposed )
            {
                _isProviderChangingText = true;
                // Replacing Text moves the caret, so its position is saved here and restored after
                // the rewrite.
                int selectionStart = this.SelectionStart;

                base.Text = string.Format( SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text );
                base.OnTextChanged( e );

                this.SelectionStart = selectionStart;

                _isProviderChangingText = false;
            }
        }

        #endregion
    }
}
