using System.ComponentModel;

namespace IXVEVO.Controls
{
    /// <summary>
    /// HP name of the TorritixListView.
    /// </summary>
    public class HPListView : TorritixListView
    {
        public HPListView()
        {
        }

        public HPListView(IContainer container) : base(container)
        {
        }
    }
}
