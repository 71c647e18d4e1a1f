/*
 * Static drawing helpers and brightness limits. BrushRotateAndRealign turns a texture brush by a
 * right angle and then shifts it so the rotated tile starts at the original origin again.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace PelsaTor.Presentation
{
    public static class ControlUtility
    {
        /// <summary>
        /// Together with HighestBrightness this gives the inclusive 0 to 255 range of an 8-bit
        /// channel.
        /// </summary>
        public const int LowestBrightness = 0;
        public const int HighestBrightness = 255;

        public const float TorritixFontSizeSpecificationDPI = 72;


        /// <summary>
        /// Rotates the given brush, and realigns it to the original origin
        /// </summary>
        public static void BrushRotateAndRealign(TextureBrush brush, RightAngleRotation angle)
        {
            try
            {
                //reset the transformation first
                brush.ResetTransform();

                // The reset runs first so rotations never stack across calls; any enum value
                // without a case leaves the brush with only the reset.
                switch (angle)
                {
                    // Rotation turns the tile about the origin into negative coordinates, and the
                    // appended translation runs after it to move it back. For a 10-wide, 20-high
                    // image, D90 shifts it right by 19.
                    case RightAngleRotation.D90:
                        brush.RotateTransform(90.0f);
                        brush.TranslateTransform(brush.Image.Height - 1, 0, MatrixOrder.Append);
                        break;
                    case RightAngleRotation.D180:
                        brush.RotateTransform(180.0f);
                        brush.TranslateTransform(brush.Image.Width - 1, brush.Image.Height - 1, MatrixOrder.Append);
                        break;
                    case RightAngleRotation.D270:
                        brush.RotateTransform(270.0f);
                        brush.TranslateTransform(0, brush.Image.Width - 1, MatrixOrder.Append);
                        break;
                }
            }
            catch
            {
                // Rethrows unchanged, so any GDI+ exception reaches the caller as it was.
                throw;
            }
        }

    }
}
