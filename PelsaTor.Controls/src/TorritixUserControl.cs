namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix name of the HPUserControl base (005 IXVEVO.Controls.UserControl.cs, compiled into this assembly).
    /// </summary>
    public class TorritixUserControl : IXVEVO.Controls.HPUserControl
    {
    }
}
