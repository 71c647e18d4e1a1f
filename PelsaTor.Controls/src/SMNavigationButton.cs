/*
 * Two enums: a three-value button state that includes None, and two button kinds.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public enum NavigationButtonState
    {
        None,
        Active,
        Passive,
    }

    public enum NavigationButtonType
    {
        LauncherButton,
        PillarButton,
    }
    
}
