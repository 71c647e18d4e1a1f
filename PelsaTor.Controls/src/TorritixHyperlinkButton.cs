/*
 * Link button with fixed styling whose Font, ForeColor and LinkColor are set in code and hidden
 * from the designer. The constructor applies the link font and colour, and the HyperlinkType
 * setter switches between LinkButtonFont12 and LinkButtonFont16. OnTextChanged stores Text in
 * native digits through a format provider. The Text getter returns a European-digit copy built on
 * the UI thread. A flag keeps the rewrite from re-entering itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix Hyperlink Button is derived from the SM LinkButton control.
    /// </summary>
    public class TorritixHyperlinkButton : SMLinkButton
    {
        #region Members

        /// <summary>
        /// HyperlinkType enum.
        /// </summary>
        private HyperlinkType _hType;

        private String _text;
        private Boolean _isProviderChangingText = false;
        #endregion

        #region CTORS

        /// <summary>
        /// Each value set here equals the DefaultValue attribute on the matching property (AutoSize
        /// true, HoverUnderline, MiddleLeft, LinkNormal), so the designer treats a fresh instance
        /// as unchanged.
        /// </summary>
        public TorritixHyperlinkButton()
        {
            AutoSize = true;
            LinkBehavior = LinkBehavior.HoverUnderline;
            TextAlign = ContentAlignment.MiddleLeft;
            Font = TorritixStyles.LinkButtonFont12;
            ForeColor = TorritixStyles.LinkButtonColor;
            LinkColor = TorritixStyles.LinkButtonColor;
            // The field is assigned directly, skipping the HyperlinkType setter; the font set
            // above is already the one LinkNormal would choose.
            _hType = HyperlinkType.LinkNormal;
        }

        #endregion

        #region Overriden Properties
        /// <summary>
        /// Link behavior
        /// </summary>
        [Category(@"Behavior")]
        [DefaultValue(LinkBehavior.HoverUnderline)]
        public new LinkBehavior LinkBehavior
        {
            get { return base.LinkBehavior; }
            set { base.LinkBehavior = value; }
        }

        /// <summary>
        /// Text Alignment
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleLeft)]
        [Category(@"Appearance")]
        public new ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }
        #endregion

        #region Custom Properties
        /// <summary>
        /// Hyperlink Type.
        /// </summary>
        [Category(@"Appearance")]
        [DefaultValue(HyperlinkType.LinkNormal)]
        public HyperlinkType HyperlinkType
        {
            set
            {
                // Stored before the switch, so the getter reports the new type even when no case
                // changes the font.
                _hType = value;
                switch (_hType)
                {
                    case HyperlinkType.LinkNormal:
                        Font = TorritixStyles.LinkButtonFont12;
                        break;
                    case HyperlinkType.LinkOver:
                        Font = TorritixStyles.LinkButtonFont12;
                        break;
                    case HyperlinkType.BreadcrumbActive:
                        Font = TorritixStyles.LinkButtonFont16;
                        break;
                    // Any other value leaves Font as it was, so moving from BreadcrumbActive to
                    // such a value keeps LinkButtonFont16.
                    default:
                        break;
                }
            }
            get { return _hType; }
        }

        /// <summary>
        /// Autosize.
        /// </summary>
        [DefaultValue(true)]
        [Category(@"Layout")]
        public new bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        #endregion

        #region HIDING SOME PROPERTIES

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>Font property.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        /// <value>Fore color.</value>
        [Browsable(false)]
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the color of the link.
        /// </summary>
        /// <value>Link Color.</value>
        [Browsable(false)]
        public new Color LinkColor
        {
            get { return base.LinkColor; }
            set { base.LinkColor = value; }
        }

        /// <summary>
        /// Determines whether the Font should be serialized.
        /// </summary>
        /// <returns>False.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Used by .NET")]
        public new bool ShouldSerializeFont()
        {
            // WinForms calls ShouldSerializeFont by name when writing designer code; returning
            // false keeps Font out of it, so the value is taken from the constructor or
            // HyperlinkType at run time.
            return false;
        }

        /// <summary>
        /// Determines whether the ForeColor should be serialized.
        /// </summary>
        /// <returns>False.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Used by .NET")]
        public new bool ShouldSerializeForeColor()
        {
            // Keeps ForeColor out of designer code, leaving the constructor's LinkButtonColor in
            // effect.
            return false;
        }

        /// <summary>
        /// Determines whether the LinkColor should be serialized.
        /// </summary>
        /// <returns>False.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Used by .NET")]
        public new bool ShouldSerializeLinkColor()
        {
            // Same for LinkColor, which the constructor also sets to LinkButtonColor.
            return false;
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <value>Text</value>
        public virtual new string Text
        {
            get
            {
                if (!InvokeRequired)
                {
                    GetArabicText();
                }
                else
                {
                    // Invoke blocks until GetArabicText has run on the UI thread, so _text is
                    // current when read below.
                    Invoke(new MethodInvoker(GetArabicText));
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
            _text = String.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // The IsDisposed check skips the rewrite on a disposed control; the flag makes any
            // nested OnTextChanged from the assignment below return without raising TextChanged.
            if (!_isProviderChangingText && !(IsDisposed))
            {
                _isProviderChangingText = true;
                base.Text = String.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
                base.OnTextChanged(e);
                // Cleared only after the base handler, so if a TextChanged handler sets Text
                // again, the flag is still set and that change is neither converted nor announced.
                _isProviderChangingText = false;

            }
        }

        #endregion
    }
}
