/*
 * Subclasses ComboBox unchanged, so SMUserControl change tracking can find it by type and hook
 * SelectedIndexChanged.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public class SMDropDownList : ComboBox
    {
        public SMDropDownList()
        { }
    }
}
