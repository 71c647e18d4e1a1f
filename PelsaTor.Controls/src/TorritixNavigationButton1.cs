/*
 * A navigation button made of a label and an icon drawn over a background image, with a launcher
 * or child layout and an active or passive state. ButtonStyle sets the size, label padding,
 * docking, fonts and background. State swaps the background and, for launcher buttons only, the
 * icon; launcher buttons pick right-to-left images when RightToLeft is Yes. Both setters do
 * nothing when the value is unchanged. The control declares its own MouseEnter, MouseLeave and
 * MouseHover events. It raises MouseEnter and MouseLeave whenever the pointer enters or leaves the
 * label or the icon, and raises MouseHover only from SetActive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    public class TorritixNavigationButton1 : UserControl
    {
        private NavigationButtonState state;
        private Image iconActive;
        private Image iconPassive;
        /// <summary>
        /// Starts as LauncherButton, so assigning LauncherButton to a new instance is a no-op and
        /// the initial size and images stay as InitializeComponent set them.
        /// </summary>
        private NavigationButtonType buttonStyle = NavigationButtonType.LauncherButton;

        /// <summary>
        /// These events hide the Control events of the same names. Handlers attached through a
        /// TorritixNavigationButton1 reference get these events; handlers attached through a
        /// Control reference get the base ones.
        /// </summary>
        public event EventHandler MouseHover;
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;

        public TorritixNavigationButton1()
        {
            InitializeComponent();
            smlButtonText.Font = TorritixStyles.UccStyles.LeftNavNormalFont;
            smlButtonText.ForeColor = TorritixStyles.UccStyles.LeftNavNormalFontColor;

            // Needed to renegotiate the events

            smlButtonText.MouseEnter += new EventHandler(smlButtonText_MouseEnter);
            // The label and the icon share one pair of handlers, so moving between the two
            // children raises a leave followed by an enter.
            smpIcon.MouseEnter += new EventHandler(smlButtonText_MouseEnter);
            smlButtonText.MouseLeave += new EventHandler(smlButtonText_MouseLeave);
            smpIcon.MouseLeave += new EventHandler(smlButtonText_MouseLeave);
        }
        /// <summary>
        /// The event is re-raised with the button as sender, so subscribers never see the child
        /// control that was entered.
        /// </summary>
        private void smlButtonText_MouseEnter(object sender, EventArgs e)
        {
            // We have to re-raise the event, as we've effectively masked it.
            if (MouseEnter != null)
                MouseEnter(this, EventArgs.Empty);
        }

        private void smlButtonText_MouseLeave(object sender, EventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, EventArgs.Empty);
        }

        private void smlButtonText_MouseHover(object sender, EventArgs e)
        {
        }

        private void smpIcon_MouseHover(object sender, EventArgs e)
        {
        }

        [DefaultValue(NavigationButtonType.LauncherButton)]
        [Category("Appearance")]
        public NavigationButtonType ButtonStyle
        {
            get
            {
                return buttonStyle;
            }
            set
            {
                if (buttonStyle != value)
                {
                    buttonStyle = value;
                    // Launcher layout is a fixed 212x64 with an undocked, unpadded label and
                    // UccStyles fonts. The background here does not take RightToLeft into account.
                    if (buttonStyle == NavigationButtonType.LauncherButton)
                    {
                        Size = new Size(212, 64);

                        smlButtonText.Padding = new Padding(0, 0, 0, 0);
                        smlButtonText.Dock = DockStyle.None;

                        if (State == NavigationButtonState.Passive)
                        {
                            smlButtonText.Font = TorritixStyles.UccStyles.LeftNavNormalFont;
                            smlButtonText.ForeColor = TorritixStyles.UccStyles.LeftNavNormalFontColor;
                            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_static;
                        }
                        else
                        {
                            smlButtonText.Font = TorritixStyles.UccStyles.LeftNavActiveFont;
                            smlButtonText.ForeColor = TorritixStyles.UccStyles.LeftNavActiveFontColor;

                            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_active;

                        }
                    }
                    else
                    {
                        // Child layout is 161x46 with the label filling the control, 12 pixels of
                        // padding on the reading-start side, and UcmStyles fonts.
                        Size = new Size(161, 46);

                        if (this.RightToLeft != RightToLeft.Yes)
                            smlButtonText.Padding = new Padding(12, 0, 0, 0);
                        else
                            smlButtonText.Padding = new Padding(0, 0, 12, 0);

                        if (State == NavigationButtonState.Passive)
                        {
                            smlButtonText.Font = TorritixStyles.UcmStyles.LeftNavNormalFont;
                            smlButtonText.ForeColor = TorritixStyles.UcmStyles.LeftNavNormalFontColor;
                            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav_child_static;
                        }
                        else
                        {
                            smlButtonText.Font = TorritixStyles.UcmStyles.LeftNavActiveFont;
                            smlButtonText.ForeColor = TorritixStyles.UcmStyles.LeftNavActiveFontColor;
                            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav_child_active;
                        }
                        smlButtonText.Dock = DockStyle.Fill;
                    }
                }
            }
        }

        [Category("Appearance")]
        public Image IconActive
        {
            get
            {
                return iconActive;
            }
            set
            {
                iconActive = value;
            }
        }

        [Category("Appearance")]
        public Image IconPassive
        {
            get
            {
                return iconPassive;
            }
            set
            {
                iconPassive = value;
            }
        }

        /// <summary>
        /// This is an alias for BackgroundImage, which later ButtonStyle or State changes
        /// overwrite.
        /// </summary>
        [Category("Appearance")]
        public Image ButtonTemplate
        {
            get
            {
                return BackgroundImage;
            }
            set
            {
                BackgroundImage = value;
            }
        }

        /// <summary>
        /// Only ButtonStyle changes the label font and colour, so changing State leaves them as
        /// they were.
        /// </summary>
        public NavigationButtonState State
        {
            get
            {
                return state;
            }
            set
            {
                if (state != value)
                {
                    state = value;
                    if (ButtonStyle == NavigationButtonType.LauncherButton)
                    {
                        if (state == NavigationButtonState.Active)
                        {
                            smpIcon.Image = iconActive;

                            if (this.RightToLeft != RightToLeft.Yes)
                                this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_active;
                            else
                                this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_active_ar;
                        }
                        else
                        {
                            smpIcon.Image = iconPassive;

                            if (this.RightToLeft != RightToLeft.Yes)
                                this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_static;
                            else
                                this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_static_ar;

                        }
                    }
                    else
                    {
                        if (state == NavigationButtonState.Active)
                        {
                            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav_child_active;
                        }
                        else
                        {
                            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav_child_static;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides Control.Text and forwards to the label.
        /// </summary>
        public string Text
        {
            get
            {
                return smlButtonText.Text;
            }
            set
            {
                smlButtonText.Text = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Font Font
         {
            get { return base.Font; }
            set { base.Font= value; }
         }

        /// <summary>
        /// Raises MouseHover only; State is left unchanged.
        /// </summary>
        public void SetActive()
        {
            if (MouseHover != null)
                MouseHover(this, EventArgs.Empty);
        }

        private void TorritixNavigationButton1_BackgroundImageChanged(object sender, EventArgs e)
        {
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();        
            }

            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        private SMPictureBox smpIcon;
        private SMLabel smlButtonText;

        /// <summary>
        /// The label is created without the components container and the icon with it. The initial
        /// background is the passive launcher image.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorritixNavigationButton1));
            smlButtonText = new SMLabel();
            smpIcon = new SMPictureBox(components);
            ((System.ComponentModel.ISupportInitialize)(smpIcon)).BeginInit();
            SuspendLayout();
            // 
            // smlButtonText
            // 
            smlButtonText.AutoEllipsis = true;
            smlButtonText.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            smlButtonText.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(smlButtonText, "smlButtonText");
            smlButtonText.ForeColor = System.Drawing.Color.White;
            smlButtonText.Name = "smlButtonText";
            smlButtonText.ShadowColor = System.Drawing.Color.Transparent;
            smlButtonText.UseMnemonic = false;
            smlButtonText.MouseHover += new EventHandler(smlButtonText_MouseHover);
            // 
            // smpIcon
            // 
            smpIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(smpIcon, "smpIcon");
            smpIcon.Name = "smpIcon";
            smpIcon.TabStop = false;
            smpIcon.MouseHover += new EventHandler(smpIcon_MouseHover);
            // 
            // TorritixNavigationButton1
            // 
            BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::PelsaTor.Presentation.Properties.Resources.leftnav1_static;
            Controls.Add(smlButtonText);
            Controls.Add(smpIcon);
            Name = "TorritixNavigationButton1";
            resources.ApplyResources(this, "$this");
            BackgroundImageChanged += new EventHandler(TorritixNavigationButton1_BackgroundImageChanged);
            ((System.ComponentModel.ISupportInitialize)(smpIcon)).EndInit();
            ResumeLayout(false);

        }
    }
}
