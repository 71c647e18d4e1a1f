/*
 * Declares a delegate that takes a Windows Forms message by reference, so a handler can change it
 * for the caller.
 */
using System.Windows.Forms;

namespace PelsaTor.UI.ViewModel
{
    public delegate void WndProcDelegate(ref Message m);
}
