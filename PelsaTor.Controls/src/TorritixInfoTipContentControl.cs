/*
 * A user control showing a status label beside an icon; StatusTorritixText reads and writes the
 * label text directly.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation{
	public partial class TorritixInfoTipContentControl : UserControl{
		public TorritixInfoTipContentControl(){
			InitializeComponent();
		}

		public string StatusTorritixText {
			get{ return statusTorritixLabel.Text; }
			set{ statusTorritixLabel.Text = value; }
		}
	}
}
