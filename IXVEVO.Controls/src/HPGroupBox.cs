/*
 * Group box that applies the shared section-title font and the system control-text colour when
 * constructed, and keeps both out of the property grid and the designer's generated code. Whenever
 * its Text changes, the text is stored after formatting with the SMEuropeanToNativeDigits
 * provider. It is read back after formatting with SMNativeToEuropeanDigits, and the read is moved
 * to the UI thread when needed.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
    public class HPGroupBox : SMGroupBox
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so styling is in place before the box
        /// joins the container, which then disposes it along with itself.
        /// </summary>
        public HPGroupBox(IContainer container):this()
        {
            container.Add(this);   
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        private System.ComponentModel.IContainer components = null;

        public HPGroupBox()
        {
            InitializeComponent();
            Font = SeltaRel.SectionTitleFont;
            ForeColor = SystemColors.ControlText;
        }


        /// <summary>
        /// Returning false stops the designer from writing Font or ForeColor into a hosting form's
        /// code, so every box keeps the values its constructor set.
        /// </summary>
        public Boolean ShouldSerializeFont()
        {
            return false;
        }
        public Boolean ShouldSerializeForeColor()
        {
            return false;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
       public new Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        private string _text;
      /// <summary>
      /// Gets or sets the current text of the group box.
      /// </summary>
      public new virtual string Text
      {
          set
          {
              base.Text = value;
          }
          // Reads base.Text on the thread that owns the handle. Off that thread, Invoke blocks
          // until GetArabicText has filled _text, so the returned value is current.
          get
          {
              //base.Text is called cross-thread (e.g BeginInvoke )
              if (!InvokeRequired)
                  GetArabicText();
              else Invoke((MethodInvoker)GetArabicText);
              return _text;
          }
      }
      
      private void GetArabicText()
      {
          // String.Format with a provider hands each argument to the provider's custom formatter,
          // so the digit conversion happens inside the provider rather than here.
          _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
      }
      
      private bool _isProviderChangingText;
      /// <summary>
      /// Setting base.Text raises TextChanged again, and the flag makes that nested call skip
      /// everything. Listeners therefore get one event per outer change, and it already sees the
      /// formatted text. A disposed box raises no event at all.
      /// </summary>
      protected override void OnTextChanged(EventArgs e)
      {
          if (!_isProviderChangingText && !IsDisposed)
          {
              _isProviderChangingText = true;
              base.Text = String.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
              base.OnTextChanged(e);
              _isProviderChangingText = false;
          }
			
      }

    }

}
