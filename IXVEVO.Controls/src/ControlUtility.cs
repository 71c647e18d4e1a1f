/*
 * Holds drawing constants and a helper that turns a texture brush's tile by a right angle while
 * keeping it anchored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace IXVEVO.Controls
{
	public static class ControlUtility
	{
		public const int LowestBrightness = 0;
		public const int HighestBrightness = 0xff;
        public const float HPFontSizeSpecificationDPI = 72f;
        
        public static void BrushRotateAndRealign( TextureBrush brush, RightAngleRotation angle )
		{
			try
			{
				// Resetting first keeps calls from stacking; angles not matched below leave the
				// brush untransformed.
				brush.ResetTransform( );

				switch( angle )
				{
					case RightAngleRotation.D90:
						{
							brush.RotateTransform( 90f );
							// A 90-degree turn maps (x, y) to (-y, x), into negative x; the
							// appended shift moves it back.
							brush.TranslateTransform( brush.Image.Height - 1, 0f, MatrixOrder.Append );
							break;
						}
					case RightAngleRotation.D180:
						{
							brush.RotateTransform( 180f );
							brush.TranslateTransform( brush.Image.Width - 1, brush.Image.Height - 1, MatrixOrder.Append );
							break;
						}
					case RightAngleRotation.D270:
						{
							brush.RotateTransform( 270f );
							brush.TranslateTransform( 0f, brush.Image.Width - 1, MatrixOrder.Append );
							break;
						}
				}

			}
			catch( Exception )
			{
				throw;
			}
		}

	}
}
