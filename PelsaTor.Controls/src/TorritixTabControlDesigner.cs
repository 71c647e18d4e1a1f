using System.Windows.Forms.Design;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Design-time support of the Torritix and HP tab controls: the pages are child controls.
    /// </summary>
    public class TorritixTabControlDesigner : ParentControlDesigner
    {
    }
}
