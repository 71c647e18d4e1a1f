/*
 * Shows a 48x48 radio on/off indicator built from two picture boxes stacked at the same spot, and
 * the RadioOn setter decides which one is visible. Both boxes are registered with the components
 * container, so Dispose releases them with it. The off box starts hidden, so the control shows the
 * on image until RadioOn is first set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    public class HPDeviceRadioState : HPUserControl
    {
        #region Constructors

        public HPDeviceRadioState() : base()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool RadioOn
        {
            // After any set, exactly one of the two boxes is visible. There is no getter, so
            // callers must track the state themselves.
            set
            {
                radioOnHPPictureBox.Visible = value;
                radioOffHPPictureBox.Visible = !value;
            }
        }

        #endregion Properties

        #region Non-Public Methods


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            radioOnHPPictureBox = new HPPictureBox(components);
            radioOffHPPictureBox = new HPPictureBox(components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioOnHPPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioOffHPPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // HPPictureBox
            // 
            this.radioOnHPPictureBox.ImageDisabled = null;
            this.radioOnHPPictureBox.ImageEnabled = null;
            this.radioOnHPPictureBox.Location = new System.Drawing.Point(0, 0);
            this.radioOnHPPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.radioOnHPPictureBox.Name = "radioOnHPPictureBox";
            this.radioOnHPPictureBox.Size = new System.Drawing.Size(48, 48);
            this.radioOnHPPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.radioOnHPPictureBox.TabIndex = 0;
            this.radioOnHPPictureBox.TabStop = false;
            // 
            // HPPictureBox
            // 
            this.radioOffHPPictureBox.ImageDisabled = null;
            this.radioOffHPPictureBox.ImageEnabled = null;
            this.radioOffHPPictureBox.Location = new System.Drawing.Point(0, 0);
            this.radioOffHPPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.radioOffHPPictureBox.Name = "radioOffHPPictureBox";
            this.radioOffHPPictureBox.Size = new System.Drawing.Size(48, 48);
            this.radioOffHPPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.radioOffHPPictureBox.TabIndex = 1;
            this.radioOffHPPictureBox.TabStop = false;
            this.radioOffHPPictureBox.Visible = false;
            // 
            // HPDeviceRadioState
            // 
            this.Controls.Add(this.radioOffHPPictureBox);
            this.Controls.Add(this.radioOnHPPictureBox);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "HPDeviceRadioState";
            this.Size = new System.Drawing.Size(48, 48);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioOnHPPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioOffHPPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Non-Public Methods

        #region Members

        public HPPictureBox radioOnHPPictureBox;
        public HPPictureBox radioOffHPPictureBox;
        private System.ComponentModel.IContainer components = null;

        #endregion Members
    }
}
