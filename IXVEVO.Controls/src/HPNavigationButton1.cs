/*
 * A navigation button built from the designer's text label and icon picture box, drawn over a
 * changeable background image. ButtonStyle picks the launcher layout (212x64) or the child layout
 * (161x46), with matching fonts, padding and background. State then swaps the background, and in
 * launcher style also the icon, between active and passive images, using separate images when
 * RightToLeft is Yes. Hovering over the label or the icon is raised as this control's own
 * MouseHover. IconActive and IconPassive should be set before State changes, because State copies
 * them into the picture box only when it changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
  public partial class HPNavigationButton1 : UserControl
  {
    /// <summary>
    /// Starts at None. The ButtonStyle setter treats every value other than Passive, None included,
    /// as active, so it picks the active fonts and backgrounds for it.
    /// </summary>
    private NavigationButtonState state = NavigationButtonState.None;
    /// <summary>
    /// Matches the DefaultValue attribute, so assigning LauncherButton first is a no-op and the
    /// designer's launcher layout stays as it is.
    /// </summary>
    private NavigationButtonType buttonStyle = NavigationButtonType.LauncherButton;
    private Image iconActive;
    private Image iconPassive;
    /// <summary>
    /// Backing delegate for the MouseHover event below; both child hover handlers and SetActive
    /// invoke it.
    /// </summary>
    private EventHandler mouseHover;

    public HPNavigationButton1()
    {
      InitializeComponent();
      // Replaces the designer's font and colour with the launcher passive style, which agrees with
      // the default ButtonStyle.
      this.smlButtonText.Font = SeltaRel.UccStyles.LeftNavNormalFont;
      this.smlButtonText.ForeColor = SeltaRel.UccStyles.LeftNavNormalFontColor;
    }

    public event EventHandler MouseHover
    {
      add { mouseHover += value; }
      remove { mouseHover -= value; }
    }

    /// <summary>
    /// Passes this as sender, so subscribers get the button and not the inner label.
    /// </summary>
    private void smlButtonText_MouseHover(object sender, EventArgs e)
    {
      if (mouseHover != null)
        mouseHover(this, EventArgs.Empty);
    }

    private void smpIcon_MouseHover(object sender, EventArgs e)
    {
      if (mouseHover != null)
        mouseHover(this, EventArgs.Empty);
    }

    [DefaultValue(NavigationButtonType.LauncherButton)]
    [Category("Appearance")]
    public NavigationButtonType ButtonStyle
    {
      get { return buttonStyle; }
      set
      {
        // Only a real change re-applies the layout, so setting the same style again does not
        // refresh fonts after a State change.
        if (buttonStyle != value)
        {
          buttonStyle = value;
          if (buttonStyle == NavigationButtonType.LauncherButton)
          {
            this.Size = new System.Drawing.Size(212, 64);
            this.smlButtonText.Padding = new Padding(0, 0, 0, 0);
            this.smlButtonText.Dock = DockStyle.None;
            if (State == NavigationButtonState.Passive)
            {
              this.smlButtonText.Font = SeltaRel.UccStyles.LeftNavNormalFont;
              this.smlButtonText.ForeColor = SeltaRel.UccStyles.LeftNavNormalFontColor;
              this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav1_static;
            }
            else
            {
              this.smlButtonText.Font = SeltaRel.UccStyles.LeftNavActiveFont;
              this.smlButtonText.ForeColor = SeltaRel.UccStyles.LeftNavActiveFontColor;
              this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav1_active;
            }
          }
          else
          {
            this.Size = new System.Drawing.Size(161, 46);
            // Puts the 12-pixel text inset on the leading side for the RightToLeft value at this
            // moment; a later RightToLeft change does not move it.
            if (this.RightToLeft != RightToLeft.Yes)
              this.smlButtonText.Padding = new Padding(12, 0, 0, 0);
            else
              this.smlButtonText.Padding = new Padding(0, 0, 12, 0);
            if (State == NavigationButtonState.Passive)
            {
              this.smlButtonText.Font = SeltaRel.UcmStyles.LeftNavNormalFont;
              this.smlButtonText.ForeColor = SeltaRel.UcmStyles.LeftNavNormalFontColor;
              this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav_child_static;
            }
            else
            {
              this.smlButtonText.Font = SeltaRel.UcmStyles.LeftNavActiveFont;
              this.smlButtonText.ForeColor = SeltaRel.UcmStyles.LeftNavActiveFontColor;
              this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav_child_active;
            }
            // Child text fills the whole control, while launcher text keeps its designer position
            // with Dock set to None.
            this.smlButtonText.Dock = DockStyle.Fill;
          }
        }
      }
    }

    [Category("Appearance")]
    public Image IconActive
    {
      set
      {
        iconActive = value;
      }
      get
      {
        return iconActive;
      }
    }

    [Category("Appearance")]
    public Image IconPassive
    {
      set
      {
        iconPassive = value;
      }
      get
      {
        return iconPassive;
      }
    }

    [Category("Appearance")]
    public Image ButtonTemplate
    {
      set
      {
        this.BackgroundImage = value;
      }
      get
      {
        return this.BackgroundImage;
      }
    }

    public NavigationButtonState State
    {
      set
      {
        if (state != value)
        {
          state = value;
          // Fonts are not touched here; they change only when ButtonStyle changes. Child style has
          // no icon swap and no right-to-left backgrounds.
          if (ButtonStyle == NavigationButtonType.LauncherButton)
          {
            if (state == NavigationButtonState.Active)
            {
              // Takes the icon image at the moment of the change; assigning IconActive later does
              // not update the picture until State changes again.
              this.smpIcon.Image = iconActive;
              if (this.RightToLeft != RightToLeft.Yes)
                this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav1_active;
              else
                this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav1_active_ar;
            }
            else
            {
              this.smpIcon.Image = iconPassive;
              if (this.RightToLeft != RightToLeft.Yes)
                this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav1_static;
              else
                this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav1_static_ar;
            }
          }
          else
          {
            if (state == NavigationButtonState.Active)
            {
              this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav_child_active;
            }
            else
            {
              this.BackgroundImage = IXVEVO.Controls.Properties.Resources.leftnav_child_static;
            }
          }
        }
      }
      get
      {
        return state;
      }
    }

    /// <summary>
    /// Reads and writes only the label's text, so this control's own Control.Text is not used for
    /// display.
    /// </summary>
    public string Text
    {
      set
      {
        this.smlButtonText.Text = value;
      }
      get
      {
        return this.smlButtonText.Text;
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

    /// <summary>
    /// Raises MouseHover with this as sender, the same as a real hover; it does not change State.
    /// </summary>
    public void SetActive()
    {
      if (mouseHover != null)
        mouseHover(this, EventArgs.Empty);
    }

    private void HPNavigationButton1_BackgroundImageChanged(object sender, EventArgs e)
    {
    }
  }
}
