using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Two 32-bit fields in declaration order. Size should hold this structure's size, 8 bytes.
    /// </summary>
    public struct InitCommonControlsEX
    {
        /// <summary>
        /// The size of this structure; used for versioning.
        /// </summary>
        public int Size;

        /// <summary>
        /// The list of common controls to be initialized.
        /// </summary>
        public int Icc;
    }
}
