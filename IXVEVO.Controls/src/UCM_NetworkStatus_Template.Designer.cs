using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
	/// <summary>
	/// Summary description for UCM_NetworkStatus_Template.
	/// </summary>
	public class UCM_NetworkStatus_Template : HPUserControl
    {
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.PictureBox pictureBox1;
        protected HPButton connectionButton;
        protected HPButton radioButton;
        public string profileId;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCM_NetworkStatus_Template));
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.connectionButton = new HPButton(this.components);
            this.radioButton = new HPButton(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.Location = new System.Drawing.Point(7, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 15);
            this.label1.TabIndex = 79;
            this.label1.Text = "203.0.113.106";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(30, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 85;
            this.pictureBox1.TabStop = false;
            // 
            // connectionButton
            // 
            this.connectionButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("connectionButton.BackgroundImage")));
            this.connectionButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.connectionButton.Location = new System.Drawing.Point(292, 168);
            this.connectionButton.Name = "connectionButton";
            this.connectionButton.Size = new System.Drawing.Size(107, 25);
            this.connectionButton.TabIndex = 84;
            this.connectionButton.Text = "Disconnect";
            this.connectionButton.UseVisualStyleBackColor = true;
            // 
            // radioButton
            // 
            this.radioButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("radioButton.BackgroundImage")));
            this.radioButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.radioButton.Location = new System.Drawing.Point(12, 168);
            this.radioButton.Name = "radioButton";
            this.radioButton.Size = new System.Drawing.Size(107, 25);
            this.radioButton.TabIndex = 83;
            this.radioButton.Text = "Disable Radio";
            this.radioButton.UseVisualStyleBackColor = true;
            // 
            // UCM_NetworkStatus_Template
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.connectionButton);
            this.Controls.Add(this.radioButton);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "UCM_NetworkStatus_Template";
            this.Size = new System.Drawing.Size(410, 200);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public UCM_NetworkStatus_Template()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
	}
}
