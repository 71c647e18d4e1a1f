namespace IXVEVO.Controls
{
    /// <summary>
    /// HP name of the TorritixListView.
    /// </summary>
    public class HPListView : TorritixListView
    {
    }
}
