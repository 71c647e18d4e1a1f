using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix label control. Derived from the Label control. 
    /// The Text alignment has been changed and mnemonics (access keys like alt+'s' etc) are 
    /// disabled.
    /// </summary>
    public class SMLabel : Label
    {
        #region Members

        private bool shadow;

        /// <summary>
        /// The shadow is drawn one pixel right and one pixel down from the text.
        /// </summary>
        private readonly int ShadowOffset = 1;
        /// <summary>
        /// shadow color.
        /// </summary>
        private Color shadowColor = Color.DarkGray;

        #endregion

        #region CTOR

        /// <summary>
        /// These values match the DefaultValue attributes. With UseMnemonic off, an ampersand in
        /// the text is shown as written rather than marking an access key.
        /// </summary>
        public SMLabel()
        {
            TextAlign = ContentAlignment.TopLeft;
            FlatStyle = FlatStyle.System;
            UseMnemonic = false;
        }
        #endregion

        #region Overriden Properties
        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        /// <value>Text alignment.</value>
        [DefaultValue(ContentAlignment.TopLeft)]
        public override ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }
        #endregion

        #region New Properties

        /// <summary>
        /// Gets or sets the flat style of the SMLabel.
        /// </summary>
        [DefaultValue(FlatStyle.System)]
        public new FlatStyle FlatStyle
        {
            get { return base.FlatStyle; }
            set { base.FlatStyle = value; }
        }

        #endregion

        /// <summary>
        /// Gets or sets whether a shadow is drawn behind the text.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Shadow
        {
            get { return shadow; }
            // Neither setter repaints; a change shows at the next paint.
            set { shadow = value; }
        }
        /// <summary>
        /// Gets or sets the shadow color of the Label.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "DarkGray")]
        public Color ShadowColor
        {
            get { return shadowColor; }
            set { shadowColor = value; }
        }
        #region Methods
        /// <summary>
        /// tooltipComponent must not be null. The tooltip always shows the same text as the label.
        /// </summary>
        public virtual void SetTextWithTooltip(String textValue, ToolTip tooltipComponent)
        {
            Text = textValue;
            tooltipComponent.SetToolTip(this, textValue);
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Paints the background
        /// </summary>
        /// <param name="pevent">Graphics event.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Added comment")]
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            // The shadow is drawn during background painting, so the text, painted afterwards,
            // lands on top of it. For example, with an offset of 1 the rectangle starts at (1,1)
            // and keeps the control's Size, so its last pixel column and row fall outside the
            // client area and are clipped.
            if (Shadow)
            {
                Rectangle r = new Rectangle(new Point(ShadowOffset, ShadowOffset), Size);
                StringFormat format = new StringFormat();
                // Near/Near places the shadow at the top left whatever TextAlign is. It lines up
                // under the text only with the TopLeft default.
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                pevent.Graphics.DrawString(Text, Font, new SolidBrush(shadowColor), r, format);
            }
        }

        #endregion
    }
}
