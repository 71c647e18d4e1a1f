namespace IXVEVO.Controls
{
    /// <summary>
    /// HP name of the TorritixTextBox.
    /// </summary>
    public class HPTextBox : TorritixTextBox
    {
    }
}
