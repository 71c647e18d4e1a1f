/*
 * Button subclass whose only added behaviour is showing the hand cursor on hover.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelsaTor.SharedUI.WPF
{
    internal class EndeavorButton : Button
    {
        public EndeavorButton()
        {
            this.Cursor = Cursors.Hand;
        }

    }
}
