/*
 * A link-style button that sets its font and colours from SeltaRel and changes the font size by
 * HyperlinkType. When text is set, OnTextChanged rewrites it with native digits. The Text getter
 * converts it back to European digits, running on the control's thread when needed.
 * Browsable(false), hidden serialization and the ShouldSerialize methods keep font and colours out
 * of designer-written code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
  public class HPHyperlinkButton : SMLinkButton
  {
    private HyperlinkType _hType;
    private string _text;
    /// <summary>
    /// Set only while OnTextChanged writes the converted text back, so the nested TextChanged it
    /// causes is ignored.
    /// </summary>
    private bool _isProviderChangingText = false;


    public HPHyperlinkButton()
    {
      this.AutoSize = true;
      this.LinkBehavior = LinkBehavior.HoverUnderline;
      this.TextAlign = ContentAlignment.MiddleLeft;

      base.Font = SeltaRel.LinkButtonFont12;
      base.ForeColor = SeltaRel.LinkButtonColor;
      base.LinkColor = SeltaRel.LinkButtonColor;
 
      // Assigns the field directly rather than through the HyperlinkType setter, so the font set
      // just above is left as it is.
      this._hType = HyperlinkType.LinkNormal;
    }

    [Category( "Behavior" )]
    [DefaultValue( LinkBehavior.HoverUnderline )]
    public new LinkBehavior LinkBehavior
    {
      get { return base.LinkBehavior; }
      set { base.LinkBehavior = value; }
    }


    [Category( "Appearance" )]
    [DefaultValue( ContentAlignment.MiddleLeft )]
    public new ContentAlignment TextAlign
    {
      get { return base.TextAlign; }
      set { base.TextAlign = value; }
    }

    /// <summary>
    /// The kind of link to be displayed - Breadcrumb, LinkNormal etc.
    /// </summary>
    [Category( "Appearance" )]
    [DefaultValue	( HyperlinkType.LinkNormal )]
    public HyperlinkType HyperlinkType
    {
      get { return this._hType; }
      set 
      {
        this._hType = value;
        // Values with no case here are stored but leave the current font unchanged;
        // BreadcrumbActive is the only case that picks the 16 font.
        switch(_hType)
        {
          case IXVEVO.Controls.HyperlinkType.LinkNormal:
            this.Font = SeltaRel.LinkButtonFont12;
            break;
          case IXVEVO.Controls.HyperlinkType.LinkOver:
            this.Font = SeltaRel.LinkButtonFont12;
            break;
          case IXVEVO.Controls.HyperlinkType.BreadcrumbActive:
            this.Font = SeltaRel.LinkButtonFont16;
            break;
        }
      }
    }
    

    [Category( "Layout" )]
    [DefaultValue( true )]
    public new bool AutoSize
    {
      get { return base.AutoSize; }
      set { base.AutoSize = value; }
    }

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable( false )]
    public override Font Font
    {
      get { return base.Font; }
      set { base.Font = value; }
    }

    [Browsable( false )]
    public new Color ForeColor
    {
      get { return base.ForeColor; }
      set { base.ForeColor = value; }
    }

    [Browsable( false )]
    public new Color LinkColor
    {
      get { return base.LinkColor; }
      set { base.LinkColor = value; }
    }

    /// <summary>
    /// tell the IDE not to serialize the Font property into the designer
    /// </summary>
    public bool ShouldSerializeFont() { return false; }

    /// <summary>
    /// tell the IDE not to serialize the foreground color property into the designer
    /// </summary>
    public bool ShouldSerializeForeColor() { return false; }

    /// <summary>
    /// tell the IDE not to serialize the link color property into the designer
    /// </summary>
    public bool ShouldSerializeLinkColor() { return false; }

    public virtual string Text
    {
      get
      {
        // GetArabicText runs through Invoke from other threads because it reads base.Text and
        // hands its result back through the shared _text field.
        if(this.InvokeRequired)
          this.Invoke(new MethodInvoker(GetArabicText));
        else
          GetArabicText();

        return this._text;
      }
      set { base.Text = value; }
    }


    private void GetArabicText()
    {
      // Stores the result in a field because MethodInvoker cannot return a value.
      this._text = string.Format( SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text );
    }


    protected override void OnTextChanged(EventArgs e)
    {
      if(_isProviderChangingText == true)
        return;

      if(!base.IsDisposed)
      {
        // Assigning Text below raises TextChanged again; the flag makes that nested call return at
        // once.
        _isProviderChangingText = true;
        this.Text = string.Format( SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text );
        // Raised once, after the rewrite, so handlers see the text with native digits.
        base.OnTextChanged( e );
        _isProviderChangingText = false;
      }
    }
  }
}
