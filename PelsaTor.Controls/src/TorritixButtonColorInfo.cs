/*
 * Plain data holder for three frame colors and an array of body colors.
 */
using System.Drawing;

namespace PelsaTor.Presentation
{       
    public struct TorritixButtonColorInfo
    {
        public Color OuterFrameColor, MidFrameColor, InnerFrameColor;
        public Color[] BodyColorProfile;
    }
}
