/*
 * Code-behind that only loads the control's XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PelsaTor.SharedUI.WPF
{
    public partial class DeleteConversation_Confirm_Dialog : UserControl
    {
        public DeleteConversation_Confirm_Dialog()
        {
            InitializeComponent();
        }
    }
}
