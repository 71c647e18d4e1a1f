namespace PelsaTor.Presentation{
	partial class TorritixInfoTipContentControl{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing){
			if (disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(){
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorritixInfoTipContentControl));
			this.torritixPanel1 = new TorritixPanel();
			this.statusTorritixLabel = new TorritixLabel(this.components);
			this.torritixPanel2 = new TorritixPanel();
			this.torritixPictureBox1 = new TorritixPictureBox(this.components);
			this.torritixPanel1.SuspendLayout();
			this.torritixPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.torritixPictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// torritixPanel1
			// 
			resources.ApplyResources(this.torritixPanel1, "torritixPanel1");
			this.torritixPanel1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.torritixPanel1.Controls.Add(this.statusTorritixLabel);
			this.torritixPanel1.Name = "torritixPanel1";
			// 
			// statusTorritixLabel
			// 
			resources.ApplyResources(this.statusTorritixLabel, "statusTorritixLabel");
			this.statusTorritixLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.statusTorritixLabel.Name = "statusTorritixLabel";
			this.statusTorritixLabel.ShadowColor = System.Drawing.Color.DarkGray;
			this.statusTorritixLabel.UseMnemonic = false;
			// 
			// torritixPanel2
			// 
			resources.ApplyResources(this.torritixPanel2, "torritixPanel2");
			this.torritixPanel2.BackColor = System.Drawing.Color.WhiteSmoke;
			this.torritixPanel2.Controls.Add(this.torritixPictureBox1);
			this.torritixPanel2.Name = "torritixPanel2";
			// 
			// torritixPictureBox1
			// 
			this.torritixPictureBox1.ErrorImage = null;
			this.torritixPictureBox1.Image = global::PelsaTor.Presentation.Properties.Resources.iconapp_control_point;
			this.torritixPictureBox1.ImageDisabled = null;
			this.torritixPictureBox1.ImageEnabled = null;
			resources.ApplyResources(this.torritixPictureBox1, "torritixPictureBox1");
			this.torritixPictureBox1.Name = "torritixPictureBox1";
			this.torritixPictureBox1.TabStop = false;
			// 
			// TorritixInfoTipContentControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.torritixPanel1);
			this.Controls.Add(this.torritixPanel2);
			this.Name = "TorritixInfoTipContentControl";
			this.torritixPanel1.ResumeLayout(false);
			this.torritixPanel1.PerformLayout();
			this.torritixPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.torritixPictureBox1)).EndInit();
			this.ResumeLayout(false);	}
		#endregion
		private TorritixPanel torritixPanel2;
		private TorritixPictureBox torritixPictureBox1;
		private TorritixPanel torritixPanel1;
		private TorritixLabel statusTorritixLabel;
	}
}
