/*
 * A panel that sets the value label font at construction and hides Font from the property grid and
 * from designer serialization. The components container is disposed only if InitializeComponent
 * has created it.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    public class TorritixPanel : SMPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public TorritixPanel()
        {
            Font = TorritixStyles.ValueLabelFont;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }
    }
}
