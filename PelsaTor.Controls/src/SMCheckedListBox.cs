using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// The Torritix checked list box. Extended from the checked list box class.
    /// NOTE: That it is derived from CheckedListBox class and not from PelsaTor's CheckedListBox class.
    /// </summary>
    public class SMCheckedListBox : CheckedListBox
    {
    }
}
