/*
 * Code-behind for a user control whose OK and Close buttons both close the hosting window, doing
 * nothing when the control is not inside a window.
 */
using System.Windows.Controls;
using PelsaTor.Resources.WPF;

namespace PelsaTor.SharedUI.WPF
{
	public partial class SimIsDead : UserControl
	{
		public SimIsDead()
		{
			this.InitializeComponent();
		}

		private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			var win = System.Windows.Window.GetWindow(this);
			if (win != null)
			{
				win.Close();
			}
		}

		private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			var win = System.Windows.Window.GetWindow(this);
			if (win != null)
			{
				win.Close();
			}
		}
	}
}
