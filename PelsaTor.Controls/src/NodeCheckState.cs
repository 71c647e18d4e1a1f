/*
 * Three check states with fixed integer values 0, 1 and 2.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public enum NodeCheckState
    {
        UnChecked = 0,
        Checked = 1,
        Indeterminated = 2,
    }
}
