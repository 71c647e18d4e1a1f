using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Base button of the HP and Torritix buttons.
    /// </summary>
    public class SMButton : Button
    {
    }
}
