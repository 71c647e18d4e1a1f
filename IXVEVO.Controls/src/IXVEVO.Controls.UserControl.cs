/*
 * Base user control with automatic scaling off, a SeltaRel value font, a Locked property that is
 * the inverse of Enabled, and a helper that finds the location of the nearest enclosing form. Text
 * follows the shared digit rewrite. OnTextChanged stores text formatted with
 * SMEuropeanToNativeDigits under a reentrancy flag. The getter returns it through
 * SMNativeToEuropeanDigits on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
	/// <summary>
	/// Summary description for HPUserControl.
	/// </summary>
	public class HPUserControl : SMUserControl
	{
        /// <summary>
        /// Constructor
        /// </summary>
		public HPUserControl()
		{
            // The two AutoScale properties below are hidden from the designer, so derived controls
            // keep this setting.
            AutoScaleMode = AutoScaleMode.None;
            Font = SeltaRel.ValueLabelFont;
        }

        #region HPUserControl Common Properties
        /// <summary>
        /// Getter/Setter for Autoscaling
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public SizeF AutoScaleDimensions
        {
            get { return base.AutoScaleDimensions; }
            set { base.AutoScaleDimensions = value; }
        }

        /// <summary>
        /// Getter/Setter for Autoscaling Mode
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        new public AutoScaleMode AutoScaleMode
        {
            get { return base.AutoScaleMode; }
            set { base.AutoScaleMode = value; }
        }

        /// <summary>
        /// Getter/Setter for Locked Property
        /// </summary>
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(false)]
        virtual public bool Locked
        {
            // Locked true sets Enabled false, which also disables child controls; the default
            // false matches an enabled control.
            get { return !base.Enabled; }
            set { base.Enabled = !value; }
        }

        #endregion

        #region Return the parent window location
        // return the window location
        protected static Point GetParentWindowLocation(Control control)
        {
            // Recurses up the Parent chain and returns the Left and Top of the first Form it
            // meets; the control passed in is never tested itself. With no Form among the
            // ancestors it returns (Int32.MinValue, Int32.MinValue). Example: a button in a panel
            // on a form at (100, 50) recurses once, from the panel, and returns (100, 50).
            if (control.Parent == null)
                return new Point(Int32.MinValue, Int32.MinValue);
            else if (control.Parent is Form)
                return new Point(control.Parent.Left, control.Parent.Top);
            else
                return GetParentWindowLocation(control.Parent);
        }
        #endregion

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
            get
            {
                // Invoke blocks until GetArabicText has run on the UI thread, so _text is set
                // before it is read.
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
                // The nested OnTextChanged this raises is skipped by the flag, so TextChanged
                // fires once with the rewritten text.
                base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        private string _text;
        private bool _isProviderChangingText;
    }
}
