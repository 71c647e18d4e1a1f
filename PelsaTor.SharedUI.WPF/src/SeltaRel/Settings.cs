/*
 * Window whose constructor only loads its XAML-defined content; no other behavior is declared
 * here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using PelsaTor.Common;

namespace SeltaRel
{
	public partial class Settings : System.Windows.Window
	{
		public Settings()
		{
            this.InitializeComponent();
		}
	}
}
