/*
 * Shared styling values for the controls: a font name, three pixel sizes and a default colour,
 * from which static Font and Color fields are built once, plus two nested groups of navigation
 * fonts and colours. Static initialisers run in declaration order, so the name and size fields
 * must stay above every font built from them, or those fonts would read null and 0. The fields are
 * writable, but changing a name or size later does not rebuild fonts already created.
 */
using System.Drawing;

namespace IXVEVO.Controls
{
    public static class SeltaRel
    {
        /// <summary>
        /// Sizes are in pixels, since every font here is built with GraphicsUnit.Pixel: 11, 11.5
        /// and 12 px for default, larger and large.
        /// </summary>
        public static string __DEFAULT_FONT_NAME = "Microsoft Sans Serif";
        public static float __DEFAULT_FONT_SIZE = 11.0f;
        public static float __LARGER_FONT_SIZE = 11.5f;
        public static float __LARGE_FONT_SIZE = 12.0f;
    
        public static Color __DEFAULT_COLOR = Color.White;


        #region Font


        //LABELS        
        public static Font ContentTitleFont = new Font(__DEFAULT_FONT_NAME, __LARGE_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font DescriptiveTextFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font LabelFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font FieldLabelFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);

        public static Font GroupLabelFont = new Font(__DEFAULT_FONT_NAME, __LARGER_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);

        

        public static Font LinkButtonFont12 = new Font(__DEFAULT_FONT_NAME , __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font LinkButtonFont16 = new Font(__DEFAULT_FONT_NAME, __LARGE_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
     
        /// <summary>
        /// Uses the overload without a style argument, which gives a regular style, so it matches
        /// the other 11 px regular fonts.
        /// </summary>
        public static Font QuickTaskFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, GraphicsUnit.Pixel);


        /// <summary>
        /// Each font is a single shared instance that controls such as the group box assign
        /// directly, so disposing it would affect every control using it.
        /// </summary>
        public static Font SectionTitleFont = new Font(__DEFAULT_FONT_NAME , __LARGER_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
        

        public static Font SubGroupLabelFont = new Font(__DEFAULT_FONT_NAME, __LARGER_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);

        public static Font ValueLabelFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);

        public static Font BreadcrumbCurrentLabelFont = new Font(__DEFAULT_FONT_NAME,__LARGE_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);

        public static Font TableHeaderFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font TabPageCaptionFont = new Font(__DEFAULT_FONT_NAME, __DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);

        #endregion
        
        #region Colors

        /// <summary>
        /// Alpha 255 makes these colours fully opaque.
        /// </summary>
        public static Color LinkButtonColor = Color.FromArgb(255, 28, 60, 229);
        public static Color QuickTaskColor = Color.FromArgb(255, 213, 216, 221);
        

        #endregion

        /// <summary>
        /// These read the outer fields, which runs SeltaRel' initialisers first, so the name and
        /// sizes are set by the time these fonts are built.
        /// </summary>
        internal static class UccStyles {
            /// <summary>
            /// The active font uses the 12 px size and the normal font the 11.5 px size. In
            /// UcmStyles both are one step smaller, at 11.5 and 11 px.
            /// </summary>
            public static Font LeftNavActiveFont = new Font(SeltaRel.__DEFAULT_FONT_NAME, SeltaRel.__LARGE_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel); 
            public static Font LeftNavNormalFont = new Font(SeltaRel.__DEFAULT_FONT_NAME, SeltaRel.__LARGER_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel); 

            /// <summary>
            /// The inner FromArgb reads the int as a packed ARGB value. The outer call keeps its
            /// RGB bytes and forces alpha to 255, so the colour is opaque whatever the top byte
            /// holds.
            /// </summary>
            public static Color LeftNavActiveFontColor = Color.FromArgb(255, Color.FromArgb(6588925));
            public static Color LeftNavNormalFontColor = SeltaRel.__DEFAULT_COLOR;        
        }

        internal static class UcmStyles {
            public static Font LeftNavActiveFont = new Font(SeltaRel.__DEFAULT_FONT_NAME, SeltaRel.__LARGER_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);
            public static Font LeftNavNormalFont = new Font(SeltaRel.__DEFAULT_FONT_NAME, SeltaRel.__DEFAULT_FONT_SIZE, FontStyle.Regular, GraphicsUnit.Pixel);            

            /// <summary>
            /// Both states share the default colour here, so active and normal entries differ only
            /// by font size.
            /// </summary>
            public static Color LeftNavActiveFontColor = SeltaRel.__DEFAULT_COLOR;
            public static Color LeftNavNormalFontColor = SeltaRel.__DEFAULT_COLOR;
        }
        
    }
}
