namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix name of the HPListBox (005 HPListBox.cs, compiled into this assembly).
    /// </summary>
    public class TorritixListBox : IXVEVO.Controls.HPListBox
    {
    }
}
