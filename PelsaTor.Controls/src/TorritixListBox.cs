namespace PelsaTor.Presentation
{
    /// <summary>
    /// Torritix name of the HPListBox (IXVEVO.Controls/src/HPListBox.cs, compiled into this assembly).
    /// </summary>
    public class TorritixListBox : IXVEVO.Controls.HPListBox
    {
    }
}
