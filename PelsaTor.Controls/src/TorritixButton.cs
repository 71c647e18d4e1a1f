/*
 * Provides a fixed-height button whose color scheme picks both its tiled background image and its
 * fore color, and whose text passes through digit-format providers in both directions. Changing
 * the scheme reloads the image and repaints, and OnCreateControl loads the image too, because the
 * setter skips an unchanged value. Assigned text is stored in base.Text, and OnTextChanged then
 * rewrites it with SMEuropeanToNativeDigits. The Text getter formats base.Text with
 * SMNativeToEuropeanDigits into _text on the control's thread. All five size properties pin the
 * height to FixedHeight, and the minimum and default widths are raised to at least FixedMinWidth.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using PelsaTor.Common;
using PelsaTor.Presentation.Properties;

namespace PelsaTor.Presentation
{
	public class TorritixButton : SMButton
	{
		/// <summary>
		/// Type of this TorritixButton.
		/// Used for loading appropriate images as Background Image.
		/// </summary>
		private TorritixButtonColor torritixButtonColor;

        /// <summary>
        /// Height imposed by every size override below and by the ControlStyles.FixedHeight flag
        /// set in Initialize.
        /// </summary>
        protected const int FixedHeight = 25; // as specified in design spec for TorritixButton
        protected const int FrameWidth = 3; // Left and Right border of TorritixButton
        protected const int TorritixButtonFontPointSize = 12; // as specified in design spec for TorritixButton
        private const int FixedMinWidth = 7;	// as specified in design spec for TorritixButton
        protected new static  float? FixedFontPointSize;        

        /// <summary>
        /// Filled by GetArabicText on each read of Text and returned from there; base.Text keeps
        /// the stored form.
        /// </summary>
        private string _text;

		public TorritixButton()
		{
            Initialize();
		}

        public TorritixButton(IContainer container) : this()
        {
            // A null container is allowed; the button is then simply not added to any container.
            if (container != null)
            {
                container.Add(this);
            }
        }	

        [DisplayName("TorritixButtonColorScheme")]
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Select the color scheme of TorritixButton.")]
        [DefaultValue(TorritixButtonColor.Gray)]
        public TorritixButtonColor TorritixButtonColor
        {
            get
            {
                return this.torritixButtonColor;
            }
            set
            {
                // Returning early skips a needless image reload and repaint, which is why the
                // initial scheme gets its image only from OnCreateControl.
                if (torritixButtonColor == value)
                {
                    return;
                }

                torritixButtonColor = value;
                this.SetBackgroundImage();
                this.Invalidate();
            }
        }

        public override Color ForeColor
        {
            get
            {
                // Derived from the scheme alone and never stored: Gray gives black text and Blue
                // gives white text.
                Color _foreColor = Color.Black;

                try
                {
                    switch (this.torritixButtonColor)
                    {
                        case TorritixButtonColor.Gray:
                            _foreColor = Color.Black;
                            break;
                        case TorritixButtonColor.Blue:
                            _foreColor = Color.White;
                            break;
                        default:
                            // Schemes other than Gray and Blue fail here, even though
                            // SetBackgroundImage would still give them the blue image.
                            throw new ArgumentOutOfRangeException("TorritixButtonColor", this.torritixButtonColor.ToString() + " is not implemented.");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return _foreColor;
            }
        }

        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        /// <value>The button text.</value>
        public virtual string Text
        {
            get
            {
                // Off the UI thread, Invoke runs the conversion on the control's thread and blocks
                // until _text is filled, so the return below sees the new value.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(GetArabicText));
                }
                else
                {
                    GetArabicText();
                }

                return _text;
            }
            set
            {
                // Setting base.Text raises OnTextChanged, which then rewrites the stored text
                // through the SMEuropeanToNativeDigits provider.
                base.Text = value;
            }
        }

        void GetArabicText()
        {
            this._text = string.Format(
                SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        bool _isProviderChangingText;
        protected override void OnTextChanged(EventArgs e)
        {
            // The flag stops re-entry: the assignment below raises TextChanged again, and that
            // nested call does nothing, so base.OnTextChanged runs once per outside change.
            if (!this._isProviderChangingText && !IsDisposed)
            {
                this._isProviderChangingText = true;
                base.Text = string.Format(
                    SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                this._isProviderChangingText = false;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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

        protected override Size DefaultSize
        {
            get
            {
                // as specified in design spec for TorritixButton
                return new Size(this.LimitMinWidth(base.DefaultSize.Width), FixedHeight);
            }            
        }

        public override Size MaximumSize
        {
            get
            {
                // The width passes through unchanged and any height is replaced, so setting 200x60
                // stores 200x25.
                return new Size(base.MaximumSize.Width, FixedHeight);
            }
            set
            {
                base.MaximumSize = new Size(value.Width, FixedHeight);
            }
        }

        public override Size MinimumSize
        {
            get
            {
                // Reads and writes both raise the width to FixedMinWidth and pin the height, so
                // 3x10 becomes 7x25.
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

        protected override void OnCreateControl()
        {
            try
            {
                base.OnCreateControl();
                // Runs after base creation so the button gets the image for its current scheme
                // even if the scheme property was never changed.
                this.SetBackgroundImage();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Initialise the TorritixButton.
        /// </summary>
        private  void Initialize()
        {
            this.Font = TorritixStyles.ValueLabelFont;
            this.FlatAppearance.BorderSize = 1;
            this.FlatStyle = FlatStyle.System;
            this.UseVisualStyleBackColor = true;
            // Together with the size overrides, this keeps the button at FixedHeight however it is
            // resized.
            this.SetStyle(ControlStyles.FixedHeight, true);
            // Tiling repeats the scheme's image across whatever width the button gets.
            this.BackgroundImageLayout = ImageLayout.Tile;
        }

        /// <summary>
        /// Raises widths below FixedMinWidth and keeps the rest: 3 gives 7, while 80 stays 80.
        /// </summary>
        private int LimitMinWidth(int width)
        {
            return (width < FixedMinWidth) ? FixedMinWidth : width;
        }

        private void SetBackgroundImage()
        {
            try
            {
                // Gray selects the gray image; every other value, Blue included, gets the blue
                // image.
                if (this.torritixButtonColor == TorritixButtonColor.Gray)
                {
                    // not using Base to avoid the cast to Background image.
                    this.BackgroundImage = Resources.graybutton_midsection37px;
                }
                else
                {
                    // not using Base to avoid the cast to Background image.
                    this.BackgroundImage = Resources.bluebutton_midsection37px;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


    }
}
