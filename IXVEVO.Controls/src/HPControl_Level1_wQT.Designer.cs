using System.Windows.Forms;

namespace IXVEVO.Controls
{
    partial class HPControl_Level1_wQT
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
                {
                    this.components = new System.ComponentModel.Container();
            this.hpPanelMainItems = new HPPanel();
            this.hpPanelQuickTask = new HPPanel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.hpPanelQuickTask.SuspendLayout();
            this.SuspendLayout();
            // 
            // hpPanelMainItems
            // 
            this.hpPanelMainItems.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.hpPanelMainItems.BackColor = System.Drawing.Color.White;
            this.hpPanelMainItems.BorderStyle = BorderStyle.FixedSingle;
            this.hpPanelMainItems.Location = new System.Drawing.Point(11, 11);
            this.hpPanelMainItems.Name = "hpPanelMainItems";
            this.hpPanelMainItems.Padding = new Padding(6);
            this.hpPanelMainItems.Size = new System.Drawing.Size(407, 258);
            this.hpPanelMainItems.TabIndex = 0;
            // 
            // hpPanelQuickTask
            // 
            this.hpPanelQuickTask.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.hpPanelQuickTask.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(216)))), ((int)(((byte)(221)))));
            this.hpPanelQuickTask.BorderStyle = BorderStyle.FixedSingle;
            this.hpPanelQuickTask.Location = new System.Drawing.Point(11, 279);
            this.hpPanelQuickTask.Name = "hpPanelQuickTask";
            this.hpPanelQuickTask.Padding = new Padding(6);
            this.hpPanelQuickTask.Size = new System.Drawing.Size(407, 81);
            this.hpPanelQuickTask.TabIndex = 1;
            // 
            // HPControl_Level1_wQT
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = global::IXVEVO.Controls.Properties.Resources.brushed_metal_bkg;
            this.Controls.Add(this.hpPanelQuickTask);
            this.Controls.Add(this.hpPanelMainItems);
            this.ForeColor = System.Drawing.SystemColors.Desktop;
            this.Name = "HPControl_Level1_wQT";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(428, 371);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.hpPanelQuickTask.ResumeLayout(false);
            this.hpPanelQuickTask.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion



    }
}
