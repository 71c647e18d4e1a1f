using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// The tree view derived from the TreeView class.
    /// </summary>
    public class SMTreeView : TreeView
    {
    }
}
