using System.ComponentModel;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Base picture box of the HP and Torritix picture boxes.
    /// </summary>
    public class SMPictureBox : PictureBox
    {
        public SMPictureBox()
        {
        }

        public SMPictureBox(IContainer container) : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }
    }
}
