using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Sender plus args, unlike TorritixOptionalCheckStateEventHandler, which omits the sender.
    /// </summary>
    public delegate void CheckStateChangedHandler(object sender, TorritixThreeStateTreeCheckStateChangedArgs e);
}
