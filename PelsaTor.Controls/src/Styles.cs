/*
 * Static style values marked obsolete: two fonts in the message-box font family at 16 and 14
 * pixels, each created on first read, and one fixed background colour.
 */
using System;
using System.Drawing;

namespace PelsaTor.Presentation
{
    [Obsolete]
    internal class Styles
    {
        private static Font _leftNavActiveFont = null;
        private static Font _leftNavNormalFont = null;
        private static Color _quickTasksBackgroundColor = Color.FromArgb(213, 216, 221);

        public static Font leftNavActiveFont
        {
            get
            {
                // The font is created on the first get only; assigning null through the setter
                // makes the next get build the default font again.
                if (_leftNavActiveFont == null)
                {
                    _leftNavActiveFont = new Font(SystemFonts.MessageBoxFont.FontFamily, 16, GraphicsUnit.Pixel);
                }
                return _leftNavActiveFont;
            }
            set { _leftNavActiveFont = value; }
        }
        public static Font leftNavNormalFont
        {
            get
            {
                if (_leftNavNormalFont == null)
                {
                    _leftNavNormalFont = new Font(SystemFonts.MessageBoxFont.FontFamily, 14, GraphicsUnit.Pixel);
                }
                return _leftNavNormalFont;
            }
            set { _leftNavNormalFont = value; }
        }
        /// <summary>
        /// The colour is read-only and fixed when the class is initialised.
        /// </summary>
        public static Color quickTasksBackgroundColor { get { return _quickTasksBackgroundColor; } }
    }
}
