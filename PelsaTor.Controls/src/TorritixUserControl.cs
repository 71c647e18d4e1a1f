namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix name of the HPUserControl base (IXVEVO.Controls/src/IXVEVO.Controls.UserControl.cs, compiled into this assembly).
    /// </summary>
    public class TorritixUserControl : IXVEVO.Controls.HPUserControl
    {
    }
}
