using System.Windows;

namespace PelsaTor.SharedUI.WPF
{
	/// <summary>
	/// Interaction logic for SettingsGeneral.xaml
	/// </summary>
	public partial class SettingsGeneral : UserControlWithHelp
	{
		/// <summary>
		/// Only loads the XAML; this page adds no code behind its check boxes.
		/// </summary>
		public SettingsGeneral()
		{
			InitializeComponent();
		}
	}
}
