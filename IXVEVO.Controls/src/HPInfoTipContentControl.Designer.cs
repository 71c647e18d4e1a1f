namespace IXVEVO.Controls
{
    partial class HPInfoTipContentControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPInfoTipContentControl));
			this.hpPanel1 = new IXVEVO.Controls.HPPanel();
			this.statusHPLabel = new IXVEVO.Controls.HPLabel(this.components);
			this.hpPanel2 = new IXVEVO.Controls.HPPanel();
			this.hpPictureBox1 = new IXVEVO.Controls.HPPictureBox(this.components);
			this.hpPanel1.SuspendLayout();
			this.hpPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.hpPictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// hpPanel1
			// 
			this.hpPanel1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.hpPanel1.Controls.Add(this.statusHPLabel);
			resources.ApplyResources(this.hpPanel1, "hpPanel1");
			this.hpPanel1.Name = "hpPanel1";
			// 
			// statusHPLabel
			// 
			resources.ApplyResources(this.statusHPLabel, "statusHPLabel");
			this.statusHPLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.statusHPLabel.Name = "statusHPLabel";
			this.statusHPLabel.ShadowColor = System.Drawing.Color.DarkGray;
			this.statusHPLabel.UseMnemonic = false;
			// 
			// hpPanel2
			// 
			this.hpPanel2.BackColor = System.Drawing.Color.WhiteSmoke;
			this.hpPanel2.Controls.Add(this.hpPictureBox1);
			resources.ApplyResources(this.hpPanel2, "hpPanel2");
			this.hpPanel2.Name = "hpPanel2";
			// 
			// hpPictureBox1
			// 
			this.hpPictureBox1.ErrorImage = null;
			this.hpPictureBox1.Image = global::IXVEVO.Controls.Properties.Resources.iconapp_control_point;
			this.hpPictureBox1.ImageDisabled = null;
			this.hpPictureBox1.ImageEnabled = null;
			resources.ApplyResources(this.hpPictureBox1, "hpPictureBox1");
			this.hpPictureBox1.Name = "hpPictureBox1";
			this.hpPictureBox1.TabStop = false;
			// 
			// HPInfoTipContentControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.hpPanel1);
			this.Controls.Add(this.hpPanel2);
			this.Name = "HPInfoTipContentControl";
			this.hpPanel1.ResumeLayout(false);
			this.hpPanel1.PerformLayout();
			this.hpPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.hpPictureBox1)).EndInit();
			this.ResumeLayout(false);

        }
        #endregion

        private HPPanel hpPanel2;
        private HPPictureBox hpPictureBox1;
        private HPPanel hpPanel1;
        private HPLabel statusHPLabel;
    }
}
