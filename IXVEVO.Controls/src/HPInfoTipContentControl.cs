/*
 * User control showing an icon beside a status label; StatusHPText reads and writes that label's
 * text directly.
 */
using System.Windows.Forms;
namespace IXVEVO.Controls
{
    public partial class HPInfoTipContentControl : UserControl
    {
        public HPInfoTipContentControl()
        {
            InitializeComponent();
        }

        public string StatusHPText
        {
            get { return statusHPLabel.Text; }
            set { statusHPLabel.Text = value; }
        }
    }
}
