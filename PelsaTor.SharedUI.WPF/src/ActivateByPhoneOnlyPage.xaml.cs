/*
 * Code-behind for a user control whose only work is loading its markup layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// Interaction logic for ActivateByPhoneOnlyPage.xaml
    /// </summary>
	public partial class ActivateByPhoneOnlyPage : UserControl
    {	
		public ActivateByPhoneOnlyPage()
        {
            this.InitializeComponent();
        }
    }
}
