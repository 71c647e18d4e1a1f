/*
 * A drop-down list that paints itself. In DropDownList style, OnPaint draws the whole control as a
 * framed gray button with a gradient body, a triangle arrow and the selected item's text, and the
 * rows of the open list are drawn through the DrawItem handler. The mouse overrides keep a hover
 * or press state in cb_State and invalidate, so each repaint picks the matching tint. Other styles
 * make the DropDownStyle setter switch to Normal drawing with user painting off. The gray palette
 * is loaded once in the constructor, and every brush helper reads it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel.Design;

namespace IXVEVO.Controls
{
  public class HPDropDownList : SMDropDownList
  {

    #region member variable

    protected static float? FixedFontPointSize = 9F;
    /// <summary>
    /// Visual state written by the mouse overrides and forced to Disabled in OnPaint; OnPaint maps
    /// it to a push-button state for the body tint and passes it to ComboBoxRenderer.
    /// </summary>
    private ComboBoxState cb_State = ComboBoxState.Normal;
    /// <summary>
    /// Alpha used for the opaque frame colors of the gray palette.
    /// </summary>
    protected const int ColorAlpha = 255;
    /// <summary>
    /// Palette for the frame and body, null until SetButtonColorInfo runs; the paint helpers read
    /// .Value, which throws while it is null.
    /// </summary>
    private HPButtonColorInfo? buttonColorInfo;
    #endregion

    #region Constructor
    public HPDropDownList()
      : base()
    {
      Initialize();
    }
    public HPDropDownList(System.ComponentModel.IContainer container)
      : this()
    {
      // A designer-supplied container takes ownership, so disposing the container disposes this
      // control.
      if (container != null)
        container.Add(this);
    }
    #endregion

    private void Initialize()
    {
      // AllPaintingInWmPaint together with UserPaint routes all drawing through OnPaint, which is
      // where the button look is produced.
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      // FixedHeight keeps the height fixed when the control is auto-scaled.
      SetStyle(ControlStyles.FixedHeight, true);
      // This goes through the new DropDownStyle setter, which already switches DrawMode to
      // OwnerDrawFixed and turns UserPaint on; the DrawMode line below repeats that.
      DropDownStyle = ComboBoxStyle.DropDownList;
      FlatStyle = FlatStyle.System;
      DrawMode = DrawMode.OwnerDrawFixed;
      MaxLength = 254;
      // DrawItem paints the rows of the open list; EnabledChanged only repaints.
      this.DrawItem += new DrawItemEventHandler(HPDropDownList_DrawItem);
      this.EnabledChanged += new EventHandler(HPDropDownList_EnabledChanged);
      Font = SeltaRel.ValueLabelFont;
      Height = 24;
      // The field is still null when the constructor reaches this point, so the gray palette is
      // loaded now.
      if (!buttonColorInfo.HasValue)
      {
        SetButtonColorInfo();
      }
    }


    #region properties
    /// <summary>
    /// Hidden from the property grid and never serialized, so designer code does not write a Font
    /// value over the one set in Initialize.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Font Font
    {
      get { return base.Font; }
      set { base.Font = value; }
    }

    [DefaultValue(DrawMode.OwnerDrawFixed)]
    public new DrawMode DrawMode
    {
      get
      {
        return base.DrawMode;
      }
      set
      {
        // The switch tests the assigned value. Normal turns UserPaint off so the system draws the
        // control; any owner-draw mode turns it back on.
        switch ((base.DrawMode = value))
        {
          case DrawMode.Normal:
            SetStyle(ControlStyles.UserPaint, false);
            break;
          default:
            SetStyle(ControlStyles.UserPaint, true);
            break;
        }
      }
    }

    [DefaultValue(ComboBoxStyle.DropDownList)]
    public new ComboBoxStyle DropDownStyle
    {
      get
      {
        return base.DropDownStyle;
      }
      set
      {
        base.DropDownStyle = value;
        // Only DropDownList gets owner drawing. DropDown and Simple fall back to Normal, which
        // through the DrawMode setter also disables UserPaint.
        if (base.DropDownStyle == ComboBoxStyle.DropDownList)
          DrawMode = DrawMode.OwnerDrawFixed;
        else
          DrawMode = DrawMode.Normal;
      }
    }

    [DefaultValue(FlatStyle.System)]
    public new FlatStyle FlatStyle
    {
      get
      {
        return base.FlatStyle;
      }
      set
      {
        base.FlatStyle = value;
      }
    }
    #endregion

    /// <summary>
    /// Draws one row of the open list: the system background and focus cues, with the text in
    /// between drawn by DrawItemText.
    /// </summary>
    protected void HPDropDownList_DrawItem(object sender, DrawItemEventArgs e)
    {
      e.DrawBackground();
      DrawItemText(e.Graphics, e.Bounds, e.Index);
      e.DrawFocusRectangle();
    }

    /// <summary>
    /// Index -1 means no item, and nothing is drawn. A set DisplayMember that names no public
    /// member of the item type falls back to the list's item text; a named property or field must
    /// have a non-null value, or ToString throws; other member kinds leave the text empty.
    /// </summary>
    private void DrawItemText(Graphics g, Rectangle r, int Index)
    {
      string txt = string.Empty;
      // An empty Items collection also leaves nothing drawn, even for a non-negative index.
      if (Index != -1 && Items.Count != 0)
      {
        if (string.IsNullOrEmpty(DisplayMember))
        {
          txt = Items[Index].ToString();
        }
        else
        {
          // GetMember returns every public member with that name; only the first one is used.
          MemberInfo[] members = Items[Index].GetType().GetMember(DisplayMember);
          MemberInfo mi = members.Length > 0 ? members[0] : null;
          if (mi == null)
            txt = GetItemText(Items[Index]);
          else
          switch (mi.MemberType)
          {
            case MemberTypes.Property:
              PropertyInfo pi = mi as PropertyInfo;
              if (pi != null)
              {
                txt = pi.GetValue(Items[Index], null).ToString();
              }
              break;
            case MemberTypes.Field:
              FieldInfo fi = mi as FieldInfo;
              if (fi != null)
              {
                txt = fi.GetValue(Items[Index]).ToString();
              }
              break;
            default:
              break;
          }
        }
        Color c = ForeColor;
        // Disabled text keeps the foreground hue at alpha 50; for example, black becomes
        // ARGB(50,0,0,0).
        SolidBrush sb = new SolidBrush(Enabled ? c : Color.FromArgb(50, c));
        // Right-to-left text is laid out from the rectangle's right edge, and LineLimit drops
        // lines that would be only partly visible.
        if (this.RightToLeft == RightToLeft.Yes)
          g.DrawString(txt, Font, sb, r,
            new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.LineLimit));
        else
          g.DrawString(txt, Font, sb, r);

        sb.Dispose();
      }

    }

    /// <summary>
    /// Fills a downward triangle. The top edge runs from 3 px inside each side at 2 px above the
    /// vertical middle, and the tip sits at the horizontal middle 2 px below it. For a 14×24
    /// rectangle at the origin the points are (3,10), (11,10) and (7,14).
    /// </summary>
    private void DrawArrow(Graphics g, Rectangle rect)
    {
      Point ptoint0 = new Point(rect.X + 3, rect.Y + (rect.Height / 2) - 2);
      Point ptoint1 = new Point(rect.X + rect.Width - 3, rect.Y + (rect.Height / 2) - 2);
      Point ptoint2 = new Point(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2) + 2);

      g.FillPolygon(new SolidBrush(SystemColors.ControlText), new Point[] { ptoint0, ptoint1, ptoint2 });
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // Base painting runs first; with DrawMode Normal nothing custom is added.
      base.OnPaint(e);
      if (DrawMode == DrawMode.Normal)
        return;

      // cb_State is not reset when the control is enabled again. It stays Disabled until a mouse
      // event overwrites it, and GetBodyBrush paints Disabled as Normal while Enabled.
      if (!Enabled)
        cb_State = ComboBoxState.Disabled;

      // Starts as the clip rectangle. The DropDownList branch replaces it, but the renderer branch
      // places the button from this clip rectangle's edges.
      Rectangle dropDownButtonRect = e.ClipRectangle;

      PushButtonState pb_State = System.Windows.Forms.VisualStyles.PushButtonState.Normal;


      // ComboBoxState.Normal has no branch of its own and stays PushButtonState.Normal.
      if (cb_State == ComboBoxState.Disabled)
        pb_State = PushButtonState.Disabled;
      else if (cb_State == ComboBoxState.Hot)
        pb_State = PushButtonState.Hot;
      else if (cb_State == ComboBoxState.Pressed)
        pb_State = PushButtonState.Pressed;

      if (DropDownStyle == ComboBoxStyle.DropDownList)
      {
        // The whole client area is painted as one framed button, and the arrow and text are then
        // drawn over it.
        PaintButtonBackGround(e.Graphics,
                                new Rectangle(0, 0, this.Width, this.Height),
                                pb_State);

        dropDownButtonRect = new Rectangle(0, 0, Width, Height);

        // The arrow box is VerticalScrollBarWidth − 3 wide. It sits at x 1 for right-to-left, and
        // otherwise ends 4 px before the right edge. With Width 120 and a 17 px scroll bar width,
        // x = 120 − 17 − 1 = 102 and the width is 14.
        if (this.RightToLeft == RightToLeft.Yes)
        {
          dropDownButtonRect = new Rectangle(dropDownButtonRect.Left + 1, new Rectangle(0, 0, Width, Height).Top, SystemInformation.VerticalScrollBarWidth - 3, Height);
        }
        else
        {
          dropDownButtonRect = new Rectangle(dropDownButtonRect.Right - SystemInformation.VerticalScrollBarWidth - 1, new Rectangle(0, 0, Width, Height).Top, SystemInformation.VerticalScrollBarWidth - 3, Height);
        }

        DrawArrow(e.Graphics, dropDownButtonRect);

        // Text area for a 120×24 control with a 17 px scroll bar: Inflate(0,-3) gives
        // (0,3,120,18). Left-to-right trims the width to 103 and offsets to (4,4,103,18);
        // right-to-left keeps width 120 and offsets to (-4,4,120,18).
        if (SelectedIndex > -1)
        {
          if (this.RightToLeft == RightToLeft.Yes)
          {
            dropDownButtonRect = new Rectangle(0, 0, Width, Height);
            dropDownButtonRect.Inflate(0, -3);
            dropDownButtonRect.Offset(-4, 1);
          }
          else
          {
            dropDownButtonRect = new Rectangle(0, 0, Width, Height);
            dropDownButtonRect.Inflate(0, -3);
            dropDownButtonRect.Width -= SystemInformation.VerticalScrollBarWidth;
            dropDownButtonRect.Offset(4, 1);
          }
          DrawItemText(e.Graphics, dropDownButtonRect, SelectedIndex);
        }
      }
      else
      {
        // Without visual-style support this branch draws nothing beyond base.OnPaint.
        if (ComboBoxRenderer.IsSupported)
        {
          if (this.RightToLeft == RightToLeft.Yes)
          {
            ComboBoxRenderer.DrawTextBox(e.Graphics,
                                         new Rectangle(0, 0, this.Width, this.Height),
                                         Text,
                                         Font,
                                         TextFormatFlags.Right | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.RightToLeft,
                                         cb_State);
          }
          else
          {
            ComboBoxRenderer.DrawTextBox(e.Graphics,
                                         new Rectangle(0, 0, this.Width, this.Height),
                                         Text,
                                         Font,
                                         cb_State);
          }
          if (this.RightToLeft == RightToLeft.Yes)
          {
            dropDownButtonRect = new Rectangle(dropDownButtonRect.Left,
                                               dropDownButtonRect.Top, SystemInformation.VerticalScrollBarWidth,
                                               Height);
          }
          else
          {
            dropDownButtonRect = new Rectangle(dropDownButtonRect.Right - SystemInformation.VerticalScrollBarWidth,
                                               dropDownButtonRect.Top,
                                               SystemInformation.VerticalScrollBarWidth, Height);
          }


          // The drop-down button is drawn over the text box in the same cb_State.
          ComboBoxRenderer.DrawDropDownButton(e.Graphics, dropDownButtonRect, cb_State);
        }
      }
    }

    /// <summary>
    /// Down gives Pressed, up and enter give Hot, and leave gives Normal; each handler invalidates
    /// so OnPaint redraws with the new tint.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      cb_State = ComboBoxState.Pressed;
      this.Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      cb_State = ComboBoxState.Hot;
      this.Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      cb_State = ComboBoxState.Normal;
      this.Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      cb_State = ComboBoxState.Hot;
      this.Invalidate();

    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // With the left button held outside the client area and no press recorded, the move is
      // treated as a leave: OnMouseLeave resets the state and raises MouseLeave. A press begun on
      // the control sets Pressed, so dragging out of it keeps the pressed look.
      if ((e.Button & MouseButtons.Left) == MouseButtons.Left && !ClientRectangle.Contains(e.Location) &&
        cb_State != ComboBoxState.Pressed)
      {
        OnMouseLeave(e);
      }
    }

    /// <summary>
    /// Repaint so OnPaint picks up the disabled or enabled look.
    /// </summary>
    private void HPDropDownList_EnabledChanged(object sender, EventArgs e)
    {
      this.Invalidate();
    }
    /// <summary>
    /// Paints a 3 px frame from a tiled 1×3 stripe of outer, mid and inner colors, then the
    /// gradient body inside it, then one mid-color pixel near each corner. Each brush is disposed
    /// when its step ends, and the finally block disposes any brush still held after an exception.
    /// </summary>
    private void PaintButtonBackGround(Graphics graphics, Rectangle rect, PushButtonState pb_State)
    {
      TextureBrush frameBrush = null;
      SolidBrush midPixelBrush = null;

      try
      {
        //-------------------
        // Draw Frame
        //------------------- 
        const int frameWidth = 3;

        frameBrush = GetFrameBrush(frameWidth);
        //topframe
        graphics.FillRectangle(frameBrush, rect.X, rect.Y, rect.Width, frameWidth);
        //bottomframe
        frameBrush.RotateTransform(180);
        // Rotations and translations accumulate on one brush transform, so each edge reorients the
        // stripe starting from the transform the previous edge left.
        frameBrush.TranslateTransform(0, rect.Height + frameWidth - 1, System.Drawing.Drawing2D.MatrixOrder.Append);
        graphics.FillRectangle(frameBrush, rect.X, rect.Height - frameWidth, rect.Width, frameWidth);
        //rightframe
        frameBrush.RotateTransform(270);
        frameBrush.TranslateTransform(rect.Width + frameWidth - 1, 0, System.Drawing.Drawing2D.MatrixOrder.Append);
        graphics.FillRectangle(frameBrush, rect.Width - frameWidth, rect.Y + 1, frameWidth, rect.Height - 2);
        //leftFrame
        frameBrush.RotateTransform(180);
        frameBrush.TranslateTransform(-(rect.Width + frameWidth - 1), 0, System.Drawing.Drawing2D.MatrixOrder.Append);
        graphics.FillRectangle(frameBrush, rect.X, rect.Y + 1, frameWidth, rect.Height - 2);

        frameBrush.Dispose();
        frameBrush = null;
        //-------------------
        // Draw Body
        //------------------- 
        frameBrush = GetBodyBrush(rect.Width - 2 * frameWidth,
                                  rect.Height - 2 * frameWidth,
                                  pb_State);
        graphics.FillRectangle(frameBrush,
                               rect.X + frameWidth,
                               rect.Y + frameWidth,
                               rect.Width - 2 * frameWidth,
                               rect.Height - 2 * frameWidth);

        frameBrush.Dispose();
        frameBrush = null;
        //-------------------
        midPixelBrush = new SolidBrush(buttonColorInfo.Value.MidFrameColor);
        //Draw Four Pixels Middle Color
        graphics.FillRectangle(midPixelBrush, rect.X + 2, rect.Y + 1, 1, 1);
        // These use rect.Height and rect.Width rather than Y+Height or X+Width, which matches the
        // origin-based rectangle OnPaint passes.
        graphics.FillRectangle(midPixelBrush, rect.X + 2, rect.Height - 2, 1, 1);
        graphics.FillRectangle(midPixelBrush, rect.Width - frameWidth, rect.Y + 1, 1, 1);
        graphics.FillRectangle(midPixelBrush, rect.Width - frameWidth, rect.Height - 2, 1, 1);
        midPixelBrush.Dispose();
        midPixelBrush = null;

      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        if (frameBrush != null)
        {
          frameBrush.Dispose();
          frameBrush = null;
        }
        if (midPixelBrush != null)
        {
          midPixelBrush.Dispose();
          midPixelBrush = null;
        }

      }
    }



    /// <summary>
    /// Builds the gray palette: opaque (0,0,0) outer, (255,255,255) mid and (122,124,126) inner
    /// frame colors, plus an 18-entry body profile that GetBodyBrush reads from top to bottom.
    /// </summary>
    private HPButtonColorInfo GetGrayButtonColorInfo()
    {
      HPButtonColorInfo inColorInfo = new HPButtonColorInfo();
      try
      {
        //  red,  green,   blue
        inColorInfo.OuterFrameColor = Color.FromArgb(ColorAlpha, (0), (0), (0));
        inColorInfo.MidFrameColor = Color.FromArgb(ColorAlpha, (255), (255), (255));
        inColorInfo.InnerFrameColor = Color.FromArgb(ColorAlpha, (122), (124), (126));
        inColorInfo.BodyColorProfile = new Color[]
				{
					Color.FromArgb(unchecked((int)0xFFCCCCCE)),
					Color.FromArgb(unchecked((int)0xFFDFDFDF)),
					Color.FromArgb(unchecked((int)0xFFEDEDEB)),
					Color.FromArgb(unchecked((int)0xFFF5F5F3)),
					Color.FromArgb(unchecked((int)0xFFF8F8F6)),
					Color.FromArgb(unchecked((int)0xFFF8FAF9)),
					Color.FromArgb(unchecked((int)0xFFF5F7F4)),
					Color.FromArgb(unchecked((int)0xFFEEEFEA)),
					Color.FromArgb(unchecked((int)0xFFE2E2E2)),
					Color.FromArgb(unchecked((int)0xFFD6D6D6)),
					Color.FromArgb(unchecked((int)0xFFC9C9CB)),
					Color.FromArgb(unchecked((int)0xFFC6C7CB)),
					Color.FromArgb(unchecked((int)0xFFB9BCC1)),
					Color.FromArgb(unchecked((int)0xFFB2B5BA)),
					Color.FromArgb(unchecked((int)0xFFA8ABB0)),
					Color.FromArgb(unchecked((int)0xFFA2A5AA)),
					Color.FromArgb(unchecked((int)0xFF9C9FA4)),
					Color.FromArgb(unchecked((int)0xFF9C9FA4))
				};
      }
      catch (Exception)
      {
        throw;
      }
      return inColorInfo;
    }
    private void SetButtonColorInfo()
    {
      try
      {
        //Set Color Information
        buttonColorInfo = GetGrayButtonColorInfo();
      }
      catch (Exception)
      {
        throw;
      }
    }
    /// <summary>
    /// Only rows 0–2 are written, so p_Width must be at least 3 or SetPixel throws; any rows past 2
    /// stay unset. The 1 px wide tile repeats along the edge it fills.
    /// </summary>
    private TextureBrush GetFrameBrush(int p_Width)
    {
      TextureBrush frameBrush = null;
      Bitmap image = null;
      try
      {
        image = new Bitmap(1, p_Width);
        //outer frame
        image.SetPixel(0, 0, buttonColorInfo.Value.OuterFrameColor);
        // mid frame
        image.SetPixel(0, 1, buttonColorInfo.Value.MidFrameColor);
        //inner frame
        image.SetPixel(0, 2, buttonColorInfo.Value.InnerFrameColor);

        frameBrush = new TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile);
        image.Dispose();
        image = null;
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        if (image != null)
        {
          image.Dispose();
          image = null;
        }
      }
      return frameBrush;
    }
    /// <summary>
    /// Builds a 1 px wide column as tall as the body by stretching the profile over height rows,
    /// tinted for the button state.
    /// </summary>
    private TextureBrush GetBodyBrush(int width, int height, PushButtonState pb_state)
    {
      TextureBrush frameBrush = null;
      Bitmap image = null;
      try
      {
        int length = buttonColorInfo.Value.BodyColorProfile.Length;

        image = new Bitmap(1, height);
        for (int i = 0; i < height; i++)
        {
          // Row i samples index floor(i·(length−1)/(height−1)), so the first and last rows take
          // the first and last entries. With 18 entries and an 18-row body the index is i; with a
          // 35-row body, row 17 gives floor(17·17/34) = 8.
          Color baseColor = buttonColorInfo.Value.BodyColorProfile[(int)Math.Floor(i * ((double)(length - 1) / (height - 1)))];
          // A Disabled state while the control is Enabled, left over in cb_State from a disabled
          // period, is painted as Normal.
          if (Enabled && (PushButtonState.Disabled == pb_state))
            pb_state = PushButtonState.Normal;
          switch (pb_state)
          {
            case PushButtonState.Default:
              image.SetPixel(0, i, baseColor);
              break;
            case PushButtonState.Hot:
              // Hot adds 8 and Pressed subtracts 5 on every channel through GetDeltaColor;
              // Disabled keeps the hue at alpha 60.
              image.SetPixel(0, i, GetDeltaColor(baseColor, 8));
              break;
            case PushButtonState.Disabled:
              image.SetPixel(0, i, Color.FromArgb(60, baseColor));
              break;
            case PushButtonState.Pressed:
              image.SetPixel(0, i, GetDeltaColor(baseColor, -5));
              break;
            default:
              image.SetPixel(0, i, baseColor);
              break;
          }
        }

        frameBrush = new TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile);
        // Shifts the tile down 3 px so its row 0 lines up with the body's top, which
        // PaintButtonBackGround fills from y = frameWidth (3).
        frameBrush.TranslateTransform(0, 3);
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        if (image != null)
        {
          image.Dispose();
          image = null;
        }
      }
      return frameBrush;

    }
    /// <summary>
    /// Adds delta to alpha as well as red, green and blue, clamping each channel to 0–255. An
    /// opaque alpha stays 255 with +8 but drops to 250 with −5, so pressed colors come out slightly
    /// transparent. Red 250 + 8 clamps to 255.
    /// </summary>
    private Color GetDeltaColor(Color p_baseColor, int delta)
    {
      int a = (p_baseColor.A + delta);
      int newA = a > 255 ? 255 : (a < 0 ? 0 : a);

      int r = (p_baseColor.R + delta);
      int newR = r > 255 ? 255 : (r < 0 ? 0 : r);

      int g = (p_baseColor.G + delta);
      int newG = g > 255 ? 255 : (g < 0 ? 0 : g);

      int b = (p_baseColor.B + delta);
      int newB = b > 255 ? 255 : (b < 0 ? 0 : b);

      return Color.FromArgb(newA, newR, newG, newB);
    }
  }
}
