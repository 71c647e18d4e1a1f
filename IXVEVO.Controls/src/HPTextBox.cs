using System.ComponentModel;

namespace IXVEVO.Controls
{
    /// <summary>
    /// HP name of the TorritixTextBox.
    /// </summary>
    public class HPTextBox : TorritixTextBox
    {
        public HPTextBox()
        {
        }

        public HPTextBox(IContainer container) : base(container)
        {
        }
    }
}
