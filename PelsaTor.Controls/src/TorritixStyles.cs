/*
 * Holds shared fonts, brushes, pens and colours as public static fields, so every control that
 * reads one gets the same object. Static initialisers run in the order they appear, so the font
 * name is set before any font is built from it. A later change to that name does not affect fonts
 * already built. The nested UccStyles and UcmStyles classes add left-navigation fonts and colours
 * for two applications. They read the outer font name when they themselves first initialise.
 */
using System.Drawing;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Class that contains graphical styles for Torritix applications
    /// </summary>
    public static class TorritixStyles
    {
        //Style Defaults
        public static string __DEFAULT_FONT_NAME = "Arial";
        
        //Defined Fonts
        public static Font ContentTitleFont     = new Font(__DEFAULT_FONT_NAME, 16, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Every size here uses GraphicsUnit.Pixel, so 12 means 12 pixels whatever the system DPI.
        /// The fields are not readonly, so assigning a new Font changes it for every later reader.
        /// Disposing one breaks every control still drawing with it.
        /// </summary>
        public static Font DescriptiveTextFont  = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font LabelFont            = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font FieldLabelFont       = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font GroupLabelFont       = new Font(__DEFAULT_FONT_NAME, 14, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font LinkButtonFont12     = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font LinkButtonFont16     = new Font(__DEFAULT_FONT_NAME, 16, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font ListLabelFont        = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// This constructor takes no style, so the font is Regular, the same as the 12-pixel
        /// Regular fonts above.
        /// </summary>
        public static Font QuickTaskFont        = new Font(__DEFAULT_FONT_NAME, 12, GraphicsUnit.Pixel);
        public static Font SectionTitleFont     = new Font(__DEFAULT_FONT_NAME, 14, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font SubGroupLabelFont    = new Font(__DEFAULT_FONT_NAME, 14, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font ValueLabelBoldFont   = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Bold, GraphicsUnit.Pixel);
        public static Font ValueLabelFont       = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font BreadcrumbCurrentLabelFont = new Font(__DEFAULT_FONT_NAME, 16, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font TableHeaderFont      = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Bold, GraphicsUnit.Pixel);
        public static Font TabPageCaptionFont   = new Font(__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font InteriorGroupHeaderFont = new Font(__DEFAULT_FONT_NAME, 14, FontStyle.Regular, GraphicsUnit.Pixel);

        //Defined Brushes
        public static Brush ListSelectionBrush  = Brushes.LightBlue;
        /// <summary>
        /// These are the framework's stock brushes and pens, shared across the whole process.
        /// </summary>
        public static Brush ValueLabelBrush     = Brushes.Black;
        public static Brush GrayedValueLabelBrush = Brushes.DarkGray;
        public static Brush GrayedBackgroundBrush = Brushes.WhiteSmoke; 

        //Define Pens
        public static Pen GroupLabelPen         = Pens.LightGray;

        //Define Colors
        public static Color LinkButtonColor     = Color.FromArgb(255, 28, 60, 229);
        /// <summary>
        /// Built from alpha, red, green and blue parts, with alpha 255 meaning fully opaque.
        /// </summary>
        public static Color QuickTaskColor      = Color.FromArgb(255, 213, 216, 221);

        /// <summary>
        /// Class that contains graphical styles specific to UCC
        /// </summary>
        internal static class UccStyles
        {
            /// <summary>
            /// UCC left navigation: 16 pixels when active, 14 when normal, with different colours
            /// for each.
            /// </summary>
            public static Font LeftNavActiveFont    = new Font(TorritixStyles.__DEFAULT_FONT_NAME, 16, FontStyle.Regular, GraphicsUnit.Pixel);
            public static Font LeftNavNormalFont    = new Font(TorritixStyles.__DEFAULT_FONT_NAME, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            public static Color LeftNavActiveFontColor = Color.FromArgb(unchecked((int)0xFF6489FD));
            public static Color LeftNavNormalFontColor = Color.White;
        }

        /// <summary>
        /// Class that contains graphical styles specific to ATOM
        /// </summary>
        internal static class UcmStyles
        {
            /// <summary>
            /// UCM left navigation: 14 pixels when active, 12 when normal, and white in both
            /// states, so only the size sets the active item apart.
            /// </summary>
            public static Font LeftNavActiveFont    = new Font(TorritixStyles.__DEFAULT_FONT_NAME, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            public static Font LeftNavNormalFont    = new Font(TorritixStyles.__DEFAULT_FONT_NAME, 12, FontStyle.Regular, GraphicsUnit.Pixel);
            public static Color LeftNavActiveFontColor = Color.White;
            public static Color LeftNavNormalFontColor = Color.White;
        }
    }
}
