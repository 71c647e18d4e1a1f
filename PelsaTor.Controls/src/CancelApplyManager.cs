/*
 * Declares two event handler signatures, each taking a sender and its own args type.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public delegate void ChildClosingEventHandler(object sender, ChildClosingEventArgs eventArgs);
    public delegate void PageChangeRequestEventHandler(object sender, PageChangeRequestEventArgs eventArgs);
}
