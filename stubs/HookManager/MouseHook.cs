// Stand-in for the Windows global mouse hook (namespace PelsaTor.HookManager): no hook is installed,
// so MouseClick is never raised and handlers are only kept.
using System.Windows.Forms;

namespace PelsaTor.HookManager
{
    public static class MouseHook
    {
        public static event MouseEventHandler MouseClick;
    }
}
