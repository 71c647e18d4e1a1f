/*
 * A button derived from SMButton that pins its height to FixedHeight (25), keeps its width at no
 * less than FixedMinWidth (7), and hides the background image and font from the designer. Text
 * passes through two format providers. When text changes, OnTextChanged rewrites base.Text through
 * SMEuropeanToNativeDigits. Reading Text formats base.Text back through SMNativeToEuropeanDigits
 * into _text. Both constructors run Initialize, which sets the font and the system flat style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
    public class HPButton : SMButton
    {
        #region Public Constructors

        public HPButton()
        {
            Initialize();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Initialize runs before registration; a null
        /// container only skips the Add call.
        /// </summary>
        public HPButton(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        #endregion Public Constructors

        #region Public Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        public override Color ForeColor
        {
            get
            {
                return SystemColors.ControlText;
            }
        }

        public virtual string Text
        {
            get
            {
                // Off the control's thread, Invoke blocks until GetArabicText has run on that
                // thread, so _text is already filled when it is returned below.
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
                // Writing base.Text raises OnTextChanged, which applies the European-to-native
                // formatting to the new value.
                base.Text = value;
            }
        }

        #endregion Public Properties

        #region Protected Properties

        protected override Size DefaultSize
        {
            get
            {
                // Height always comes from FixedHeight, and the width is raised to the minimum: a
                // base width of 5 becomes 7.
                return new Size(LimitMinWidth(base.DefaultSize.Width), FixedHeight);
            }
        }

        public override Size MaximumSize
        {
            get
            {
                return new Size(base.MaximumSize.Width, FixedHeight);
            }
            set
            {
                // Only the width of the assigned size is kept; any height passed in is replaced by
                // FixedHeight.
                base.MaximumSize = new Size(value.Width, FixedHeight);
            }
        }

        public override Size MinimumSize
        {
            get
            {
                return new Size(LimitMinWidth(base.MinimumSize.Width), FixedHeight);
            }
            set
            {
                base.MinimumSize = new Size(LimitMinWidth(value.Width), FixedHeight);
            }
        }

        protected override Size DefaultMaximumSize
        {
            get
            {
                return new Size(base.DefaultMaximumSize.Width, FixedHeight);
            }
        }

        protected override Size DefaultMinimumSize
        {
            get
            {
                return new Size(LimitMinWidth(base.DefaultMinimumSize.Width), FixedHeight);
            }
        }

        #endregion Protected Properties

        #region Protected Fields

        protected const int FixedHeight = 25;
        protected const int FrameWidth = 3;
        protected const int HPButtonFontPointSize = 12;

        protected static float? FixedFontPointSize;
        #endregion Protected Fields

        #region Private Fields

        private const int FixedMinWidth = 7;
        private string _text;

        /// <summary>
        /// Reentrancy guard for OnTextChanged. Assigning base.Text there raises TextChanged again,
        /// and the nested call then does nothing, so each outer change is formatted once and
        /// base.OnTextChanged fires once.
        /// </summary>
        private bool _isProviderChangingText;

        #endregion Private Fields

        #region Private Methods

        private void GetArabicText()
        {
            // The "{0}" composite format routes base.Text through the provider, and the result is
            // stored in _text for the Text getter.
            _text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Disposed controls are skipped, so no text is rewritten during teardown.
            if (!_isProviderChangingText && !IsDisposed)
            {
                _isProviderChangingText = true;
                base.Text = String.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                _isProviderChangingText = false;
            }
        }

        protected override void OnCreateControl()
        {
            try
            {
                base.OnCreateControl();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void Initialize()
        {
            Font = SeltaRel.ValueLabelFont;
            FlatAppearance.BorderSize = 1;
            FlatStyle = FlatStyle.System;
            UseVisualStyleBackColor = true;
            // Marks the height as fixed for auto-scaling, in line with the size properties that
            // all return FixedHeight.
            SetStyle(ControlStyles.FixedHeight, true);
            BackgroundImageLayout = ImageLayout.Tile;
        }

        private int LimitMinWidth(int width)
        {
            // Clamps only from below: an input of 0 gives 7 and an input of 80 stays 80.
            return width < FixedMinWidth ? FixedMinWidth : width;
        }

        #endregion Private Methods
    }
}
