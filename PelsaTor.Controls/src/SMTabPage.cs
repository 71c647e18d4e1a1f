using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Page of an SMTabControl; the HP tab page derives from it.
    /// </summary>
    public class SMTabPage : TabPage
    {
    }
}
