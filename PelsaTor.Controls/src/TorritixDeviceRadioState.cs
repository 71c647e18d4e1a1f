/*
 * Shows a device radio's on or off state with two 48x48 picture boxes stacked at the same point,
 * and RadioOn leaves exactly one of them visible.
 */
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    public class TorritixDeviceRadioState : TorritixUserControl
    {
        #region Private Fields

        private IContainer components;
        public TorritixPictureBox radioOnTorritixPictureBox;
        public TorritixPictureBox radioOffTorritixPictureBox;

        #endregion

        #region Constructors

        public TorritixDeviceRadioState()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool RadioOn
        {
            // Write-only: true shows the on picture, false shows the off picture.
            set
            {
                radioOnTorritixPictureBox.Visible = value;
                radioOffTorritixPictureBox.Visible = !value;
            }
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Both boxes are owned by components, which Dispose releases; the off box starts hidden,
        /// so the on picture shows until RadioOn is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.radioOnTorritixPictureBox = new TorritixPictureBox(this.components);
            this.radioOffTorritixPictureBox = new TorritixPictureBox(this.components);
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            ((ISupportInitialize)(this.radioOnTorritixPictureBox)).BeginInit();
            ((ISupportInitialize)(this.radioOffTorritixPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // radioOnTorritixPictureBox
            // 
            this.radioOnTorritixPictureBox.ImageDisabled = null;
            this.radioOnTorritixPictureBox.ImageEnabled = null;
            this.radioOnTorritixPictureBox.Location = new System.Drawing.Point(0, 0);
            this.radioOnTorritixPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.radioOnTorritixPictureBox.Name = "radioOnTorritixPictureBox";
            this.radioOnTorritixPictureBox.Size = new System.Drawing.Size(48, 48);
            this.radioOnTorritixPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.radioOnTorritixPictureBox.TabIndex = 0;
            this.radioOnTorritixPictureBox.TabStop = false;
            // 
            // radioOffTorritixPictureBox
            // 
            this.radioOffTorritixPictureBox.ImageDisabled = null;
            this.radioOffTorritixPictureBox.ImageEnabled = null;
            this.radioOffTorritixPictureBox.Location = new System.Drawing.Point(0, 0);
            this.radioOffTorritixPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.radioOffTorritixPictureBox.Name = "radioOffTorritixPictureBox";
            this.radioOffTorritixPictureBox.Size = new System.Drawing.Size(48, 48);
            this.radioOffTorritixPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.radioOffTorritixPictureBox.TabIndex = 1;
            this.radioOffTorritixPictureBox.TabStop = false;
            this.radioOffTorritixPictureBox.Visible = false;
            // 
            // TorritixDeviceRadioState
            // 
            this.Controls.Add(this.radioOffTorritixPictureBox);
            this.Controls.Add(this.radioOnTorritixPictureBox);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TorritixDeviceRadioState";
            this.Size = new System.Drawing.Size(48, 48);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            ((ISupportInitialize)(this.radioOnTorritixPictureBox)).EndInit();
            ((ISupportInitialize)(this.radioOffTorritixPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
