/*
 * Plain struct carrying a bubble message's text, image, interval in milliseconds and identifier.
 */
using System.Drawing;

namespace PelsaTor.Presentation
{
    public struct BubbleFormMessage
    {
        public string Text;
        public Image Image;
        public int IntervalInMilliseconds;
        public string MessageID;
    }
}
