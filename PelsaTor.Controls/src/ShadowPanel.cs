/*
 * A panel for the custom drop-down that paints its own drop shadow along its right and bottom
 * edges. Each paint tiles two strip images along those edges, then places three corner images at
 * the shadow's ends. After that it fills and outlines the body rectangle that the shadow does not
 * cover. Because every shadow position is computed from the current Width and Height, a resize
 * invalidates the whole panel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public partial class TorritixOptionalCustomDropDownList
    {

        private class ShadowPanel : Panel
        {
            /// <summary>
            /// Thickness in pixels of the right and bottom shadow strips; every shadow rectangle
            /// and the body size are derived from it.
            /// </summary>
            private int shadowSize = 5;
            /// <summary>
            /// Inset in pixels from the top and left where the shadow begins, so the shadow looks
            /// offset from the body.
            /// </summary>
            private int shadowMargin = 2;

            private Color _panelColor;
            private Color _borderColor;
        

            public Color PanelColor
            {
                get
                {
                    return _panelColor;
                }
                set
                {
                    _panelColor = value;
                }
            }

            public Color BorderColor
            {
                get
                {
                    return _borderColor;
                }
                set
                {
                    _borderColor = value;
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Graphics g = e.Graphics;
                // WrapMode.Tile repeats each strip image along the whole length of its rectangle.
                TextureBrush texRight = new TextureBrush(
                    Properties.Resources.tshadowright,
                    WrapMode.Tile);
                TextureBrush texBottom = new TextureBrush(
                    Properties.Resources.tshadowdown,
                    WrapMode.Tile);
                // Texture brushes tile from the origin, so each brush is moved to its strip's
                // start and the strip image lines up with the strip instead of cutting it
                // mid-image.
                texBottom.TranslateTransform(0, Height - shadowSize);
                texRight.TranslateTransform(Width - shadowSize, 0);

                // For a 100x50 panel the bottom strip is (7, 45, 88, 5) and ends at x=95, where
                // the bottom-right corner image begins; the right strip is (95, 7, 5, 38) and ends
                // at y=45, where that same corner begins.
                Rectangle bottom =
                    new Rectangle(
                        shadowSize + shadowMargin,
                        Height - shadowSize,
                        Width - (shadowSize * 2 + shadowMargin),
                        shadowSize);
                Rectangle right = new Rectangle(
                    Width - shadowSize,
                    shadowSize + shadowMargin,
                    shadowSize,
                    Height - (shadowSize * 2 + shadowMargin));

                g.FillRectangle(texBottom, bottom);
                g.FillRectangle(texRight, right);

                // Caps the top of the right strip: the right image drawn once at y=shadowMargin
                // fills the gap above the strip, which starts at shadowSize+shadowMargin.
                g.DrawImage(Properties.Resources.tshadowright,
                    new Rectangle(
                        Width - shadowSize,
                        shadowMargin,
                        shadowSize,
                        shadowSize));
                g.DrawImage(Properties.Resources.tshadowdownright,
                    new Rectangle(
                        Width - shadowSize,
                        Height - shadowSize,
                        shadowSize,
                        shadowSize));
                // Caps the left end of the bottom strip at x=shadowMargin, just before the strip
                // starts at shadowSize+shadowMargin.
                g.DrawImage(Properties.Resources.tshadowdownleft,
                    new Rectangle(
                        shadowMargin,
                        Height - shadowSize,
                        shadowSize,
                        shadowSize));
                // The body leaves room for the shadow; on a 100x50 panel it is (1, 1, 93, 43), so
                // its right edge at x=94 stops just before the shadow at x=95.
                Rectangle rec = new Rectangle(
                    1,
                    1,
                    Width - (shadowSize + 2),
                    Height - (shadowSize + 2));
                // An unset colour falls back to SystemColors.Control and is stored back, so later
                // paints and the getter both return that fallback.
                if (PanelColor.IsEmpty)
                    PanelColor = SystemColors.Control;
                SolidBrush br = new SolidBrush(_panelColor);
                g.FillRectangle(br, rec);
                Pen p = new Pen(BorderColor);
                g.DrawRectangle(p, rec);

                // Both texture brushes are created on every paint, so they are disposed at the end
                // of each one.
                texBottom.Dispose();
                texRight.Dispose();
                texBottom = null;
                texRight = null;
            }

            /// <exclude/>
            protected override void OnResize(System.EventArgs e)
            {
                // A partial invalidation would leave the old shadow behind, because every shadow
                // rectangle moves with the size.
                Invalidate();
                base.OnResize(e);
            }
        }
    }
}
