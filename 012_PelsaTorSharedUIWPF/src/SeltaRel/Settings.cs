using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using PelsaTor.Network.API.SmartPhone;
using PelsaTor.Common;
using PelsaTor.MIPC;

namespace SeltaRel
{
	public partial class Settings : System.Windows.Window
	{
		public Settings()
		{
            // Loads the PIN, PUK and new-PIN fields declared in this window's markup.
            this.InitializeComponent();
		}
	}
}
