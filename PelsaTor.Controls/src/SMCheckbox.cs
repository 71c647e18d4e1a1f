/*
 * Subclasses CheckBox unchanged, so SMUserControl change tracking can find it by type and hook
 * CheckedChanged.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public class SMCheckbox : CheckBox
    {
        public SMCheckbox()
        { }
    }
}
