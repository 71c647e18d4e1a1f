namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix name of the HPTabPage (IXVEVO.Controls/src/IXVEVO.Controls.TabPage.cs, compiled into this assembly).
    /// </summary>
    public class TorritixTabPage : IXVEVO.Controls.HPTabPage
    {
    }
}
